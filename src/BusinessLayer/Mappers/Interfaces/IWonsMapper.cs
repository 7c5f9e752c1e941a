/*
 * Maps won alarms between the data-access model and the DTO in both directions, one item or a
 * sequence, chosen by argument type.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IWonsMapper
    {
        WonAlarmDto Map(WonAlarm model);

        IEnumerable<WonAlarmDto> Map(IEnumerable<WonAlarm> models);

        WonAlarm Map(WonAlarmDto dto);

        IEnumerable<WonAlarm> Map(IEnumerable<WonAlarmDto> dtos);
    }
}
