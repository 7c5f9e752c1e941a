/*
 * Maps canceled-credit alarms between the data-access model and the DTO in both directions, singly
 * or as sequences. The four overloads differ only in argument type.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface ICanceledCreditsMapper
    {
        CanceledCreditDto Map(CanceledCreditAlarm model);

        IEnumerable<CanceledCreditDto> Map(IEnumerable<CanceledCreditAlarm> models);

        CanceledCreditAlarm Map(CanceledCreditDto dto);

        IEnumerable<CanceledCreditAlarm> Map(IEnumerable<CanceledCreditDto> dtos);
    }
}
