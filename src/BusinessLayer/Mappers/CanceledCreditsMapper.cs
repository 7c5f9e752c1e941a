/*
 * Converts canceled-credit alarm rows both ways between the data-access CanceledCreditAlarm model,
 * with its snake_case property names, and CanceledCreditDto. Each single-item overload copies the
 * same five fields one to one, with no conversion or checks, so a model mapped to a DTO and back
 * keeps those values. The list overloads build their result by calling the single-item overload of
 * the same direction for each element. No state is held, so one instance can serve any number of
 * calls.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// Canceled Credits Mapper
    /// </summary>
    public class CanceledCreditsMapper : ICanceledCreditsMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="canceledCreditAlarmModel"></param>
        /// <returns></returns>
        public CanceledCreditDto Map(CanceledCreditAlarm canceledCreditAlarmModel)
        {
            // A null model gives null rather than an empty DTO, so callers must check the result.
            if (canceledCreditAlarmModel != null)
            {
                return new CanceledCreditDto
                {
                    CanceledCreditFlags = canceledCreditAlarmModel.canceled_credit_flags,
                    TerminalName = canceledCreditAlarmModel.terminal_name,
                    ProviderId = canceledCreditAlarmModel.provider_id,
                    CanceledCreditAmount = canceledCreditAlarmModel.canceled_credit_amount,
                    CanceledCreditQuantity = canceledCreditAlarmModel.canceled_credit_quantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="canceledCreditAlarmsModel"></param>
        /// <returns></returns>
        public IEnumerable<CanceledCreditDto> Map(IEnumerable<CanceledCreditAlarm> canceledCreditAlarmsModel)
        {
            // The list is created before the null check so that a null source returns an empty
            // list, never null.
            var canceledCreditDtos = new List<CanceledCreditDto>();

            if (canceledCreditAlarmsModel != null)
            {
                // The whole source is read here, once and in order. With three items where the
                // second is null, the result is [dto, null, dto], so count and positions match the
                // input.
                foreach (var item in canceledCreditAlarmsModel)
                {
                    canceledCreditDtos.Add(Map(item));
                }
            }

            return canceledCreditDtos;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="canceledCreditAlarmDto"></param>
        /// <returns></returns>
        public CanceledCreditAlarm Map(CanceledCreditDto canceledCreditAlarmDto)
        {
            // Same rule as the model-to-DTO direction: a null DTO gives a null model, and the list
            // overload passes it through as an entry.
            if (canceledCreditAlarmDto != null)
            {
                return new CanceledCreditAlarm
                {
                    canceled_credit_flags = canceledCreditAlarmDto.CanceledCreditFlags,
                    terminal_name = canceledCreditAlarmDto.TerminalName,
                    provider_id = canceledCreditAlarmDto.ProviderId,
                    canceled_credit_amount = canceledCreditAlarmDto.CanceledCreditAmount,
                    canceled_credit_quantity = canceledCreditAlarmDto.CanceledCreditQuantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="canceledCreditAlarmsDto"></param>
        /// <returns></returns>
        public IEnumerable<CanceledCreditAlarm> Map(IEnumerable<CanceledCreditDto> canceledCreditAlarmsDto)
        {
            var canceledCreditAlarms = new List<CanceledCreditAlarm>();

            if (canceledCreditAlarmsDto != null)
            {
                foreach (var item in canceledCreditAlarmsDto)
                {
                    canceledCreditAlarms.Add(Map(item));
                }
            }

            return canceledCreditAlarms;
        }
    }
}
