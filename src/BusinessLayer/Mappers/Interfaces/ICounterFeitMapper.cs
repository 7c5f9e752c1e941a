/*
 * Maps counterfeit alarms between the data-access model and the DTO both ways, one item or a
 * sequence. The argument's type chooses the overload.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface ICounterFeitMapper
    {
        CounterFeitDto Map(CounterFeitAlarm model);

        IEnumerable<CounterFeitDto> Map(IEnumerable<CounterFeitAlarm> models);

        CounterFeitAlarm Map(CounterFeitDto dto);

        IEnumerable<CounterFeitAlarm> Map(IEnumerable<CounterFeitDto> dtos);
    }
}
