/*
 * Looks up text resources by name, one form taking format arguments, and gives two text forms of a
 * period unit.
 */
using System;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface IResourceServices
    {
        String GetString(String name);

        String String(String Name, params Object[] list);

        String GetPeriodUnitDescription(Int32 periodUnit);

        string GetPeriodUnitString(int periodUnit);
    }
}
