/*
 * Maps jackpot alarms between the data-access model and the DTO both ways, singly or as sequences.
 * The overload is picked by argument type.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IJackpotsMapper
    {
        JackpotAlarmDto Map(JackpotAlarm model);

        IEnumerable<JackpotAlarmDto> Map(IEnumerable<JackpotAlarm> models);

        JackpotAlarm Map(JackpotAlarmDto dto);

        IEnumerable<JackpotAlarm> Map(IEnumerable<JackpotAlarmDto> dtos);
    }
}
