/*
 * Wraps the Resource string lookup behind IResourceServices and turns numeric time units into
 * text. It gives either a localized label through a resource key or a fixed upper-case word.
 */
using System;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Constants.Legacy;
using WSI.Common;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
    public class ResourceServices : IResourceServices
    {
        #region Methods

        /// <summary>
        /// GetString: returns the value for the resource identified by the Name parameter
        /// </summary>
        public String GetString(String name)
        {
            return Resource.String(name);
        } // GetString

        public String String(String Name, params Object[] list)
        {
            return Resource.String(Name, list);
        }

        /// <summary>
        /// Minute, Hour and Day each map to their own resource key. Any other value, such as
        /// TimeUnits.Unknown, falls back to the hour label.
        /// </summary>
        public String GetPeriodUnitDescription(Int32 periodUnit)
        {
            switch (periodUnit)
            {
                case (int)TimeUnits.Minute:
                    return WSI.Common.Resource.String("STR_CUSTOM_ALARMS_MINUTE");
                case (int)TimeUnits.Hour:
                    return WSI.Common.Resource.String("STR_CUSTOM_ALARMS_HOUR");
                case (int)TimeUnits.Day:
                    return WSI.Common.Resource.String("STR_CUSTOM_ALARMS_DAY");
                default:
                    return WSI.Common.Resource.String("STR_CUSTOM_ALARMS_HOUR");
            }
        } // GetPeriodUnitDescription
        /// <summary>
        /// Returns fixed upper-case words that are not taken from resources. Hour needs no case of
        /// its own because the default returns "HOUR" for it and for every unmatched value, which
        /// matches the fallback of GetPeriodUnitDescription.
        /// </summary>
        public string GetPeriodUnitString(int periodUnit)
        {
            switch (periodUnit)
            {
                case (int)TimeUnits.Minute:
                    return "MINUTE";
                case (int)TimeUnits.Day:
                    return "DAY";
                default:
                    return "HOUR";
            }
        } // GetPeriodUnitString

        #endregion


    }
}
