/*
 * Converts counterfeit alarm rows both ways between the data-access CounterFeitAlarm model and
 * CounterFeitDto. Each direction copies the same four fields unchanged, so a round trip keeps
 * their values. The list overloads send each element to the single-item overload of the same
 * direction, and none of the methods keep state.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// CounterFeitMapper
    /// </summary>
    public class CounterFeitMapper : ICounterFeitMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="counterFeitModel"></param>
        /// <returns></returns>
        public CounterFeitDto Map(CounterFeitAlarm counterFeitModel)
        {
            // Null input returns null, and the list overloads keep that null as an entry in their
            // result.
            if (counterFeitModel != null)
            {
                return new CounterFeitDto
                {
                    BillFlags = counterFeitModel.bill_flags,
                    TerminalName = counterFeitModel.terminal_name,
                    ProviderId = counterFeitModel.provider_id,
                    BillQuantity = counterFeitModel.bill_quantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="counterFeitAlarmsModel"></param>
        /// <returns></returns>
        public IEnumerable<CounterFeitDto> Map(IEnumerable<CounterFeitAlarm> counterFeitAlarmsModel)
        {
            // Starting from an empty list means a null source returns an empty list, not null. The
            // single-item and list overloads therefore treat null input differently.
            var counterFeitDtos = new List<CounterFeitDto>();

            if (counterFeitAlarmsModel != null)
            {
                foreach (var item in counterFeitAlarmsModel)
                {
                    counterFeitDtos.Add(Map(item));
                }
            }

            return counterFeitDtos;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="counterFeitDto"></param>
        /// <returns></returns>
        public CounterFeitAlarm Map(CounterFeitDto counterFeitDto)
        {
            if (counterFeitDto != null)
            {
                return new CounterFeitAlarm
                {
                    bill_flags = counterFeitDto.BillFlags,
                    terminal_name = counterFeitDto.TerminalName,
                    provider_id = counterFeitDto.ProviderId,
                    bill_quantity = counterFeitDto.BillQuantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="counterFeitAlarmsDto"></param>
        /// <returns></returns>
        public IEnumerable<CounterFeitAlarm> Map(IEnumerable<CounterFeitDto> counterFeitAlarmsDto)
        {
            var counterFeitAlarms = new List<CounterFeitAlarm>();

            // As in the other list overload, a null DTO sequence gives an empty list of models.
            // Otherwise the result has one element per input, in input order.
            if (counterFeitAlarmsDto != null)
            {
                foreach (var item in counterFeitAlarmsDto)
                {
                    counterFeitAlarms.Add(Map(item));
                }
            }

            return counterFeitAlarms;
        }
    }
}
