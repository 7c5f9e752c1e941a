/*
 * Supplies the current time as a single property.
 */
using System;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface IWgdbServices
    {
        DateTime Now { get; }
    }
}
