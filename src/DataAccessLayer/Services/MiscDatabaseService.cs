/*
 * Exposes static database helpers as an IMiscDatabaseService instance so that callers depend on
 * the interface. Each property calls its helper again on every get, and nothing is cached here.
 */
using System;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using BralaviaDatabase = Bralavia.Database.Misc_Database;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
	public class MiscDatabaseService: IMiscDatabaseService
    {
        public bool IsCashlessMode
        {
            get { return BralaviaDatabase.IsCashlessMode(); }
        }

        public bool IsMico2Mode
        {
            get { return BralaviaDatabase.IsMico2Mode(); }
        }

        public DateTime TodayOpening
        {
            get { return BralaviaDatabase.TodayOpening(); }
        }

        public string ConcatProviderAndTerminal(string provider, string terminal)
        {
            return BralaviaDatabase.ConcatProviderAndTerminal(provider, terminal);
        }
    }
}
