/*
 * Exposes two mode flags, today's opening time, and a helper that joins a provider name and a
 * terminal name into one string.
 */
using System;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface IMiscDatabaseService
    {
        bool IsCashlessMode { get; }

        bool IsMico2Mode { get; }

        DateTime TodayOpening { get; }

        string ConcatProviderAndTerminal(string provider, string terminal);
    }
}
