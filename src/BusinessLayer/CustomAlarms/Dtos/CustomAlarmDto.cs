/*
 * Groups a terminal's player records under one alarm kind.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos
{
    public class CustomAlarmDto : ObjectBase<CustomAlarmDto>
    {
        public int TerminalId { get; set; }
        public CustomAlarmsTypes AlarmType { get; set; }
        /// <summary>
        /// CS8618 is suppressed around the constructor, so this non-nullable sequence stays null
        /// after construction until a caller assigns it.
        /// </summary>
        public IEnumerable<CustomerPlayerDto> CustomerPlayerDto { get; set; }
        #pragma warning disable CS8618
        public CustomAlarmDto() { }
        #pragma warning restore
    }
}
