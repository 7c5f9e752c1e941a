/*
 * Maps payout alarms between the data-access model and the DTO in both directions, one item or a
 * sequence. The argument type picks the overload.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IPayoutsMapper
    {
        PayoutAlarmDto Map(PayoutAlarm model);

        IEnumerable<PayoutAlarmDto> Map(IEnumerable<PayoutAlarm> models);

        PayoutAlarm Map(PayoutAlarmDto dto);

        IEnumerable<PayoutAlarm> Map(IEnumerable<PayoutAlarmDto> dtos);
    }
}
