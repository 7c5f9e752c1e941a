/*
 * Maps high-roller alarms between the data-access model and the DTO in both directions, for one
 * item or a whole sequence. The argument type picks the overload.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IHighrollerAlarmsMapper
    {
        HighrollerAlarmDto Map(HighrollerAlarm model);

        IEnumerable<HighrollerAlarmDto> Map(IEnumerable<HighrollerAlarm> models);

        HighrollerAlarm Map(HighrollerAlarmDto dto);

        IEnumerable<HighrollerAlarm> Map(IEnumerable<HighrollerAlarmDto> dtos);
    }
}
