/*
 * Converts jackpot alarm rows both ways between the data-access JackpotAlarm model and
 * JackpotAlarmDto, copying flags, terminal name, provider id, amount and quantity unchanged.
 * Amounts and quantities are neither checked nor rounded here. The list overloads send each
 * element to the single-item overload of the same direction.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// JackpotsMapper
    /// </summary>
    public class JackpotsMapper : IJackpotsMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="jackpotAlarmModel"></param>
        /// <returns></returns>
        public JackpotAlarmDto Map(JackpotAlarm jackpotAlarmModel)
        {
            // A null model returns null rather than throwing.
            if (jackpotAlarmModel != null)
            {
                return new JackpotAlarmDto
                {
                    JackpotFlags = jackpotAlarmModel.jackpot_flags,
                    TerminalName = jackpotAlarmModel.terminal_name,
                    ProviderId = jackpotAlarmModel.provider_id,
                    JackpotAmount = jackpotAlarmModel.jackpot_amount,
                    JackpotQuantity = jackpotAlarmModel.jackpot_quantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="jackpotAlarmsModel"></param>
        /// <returns></returns>
        public IEnumerable<JackpotAlarmDto> Map(IEnumerable<JackpotAlarm> jackpotAlarmsModel)
        {
            // A null sequence yields this empty list. Otherwise each input, including a null one,
            // produces one entry at the same position.
            var jackpotAlarmDtos = new List<JackpotAlarmDto>();

            if (jackpotAlarmsModel != null)
            {
                foreach (var item in jackpotAlarmsModel)
                {
                    jackpotAlarmDtos.Add(Map(item));
                }
            }

            return jackpotAlarmDtos;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="jackpotAlarmDto"></param>
        /// <returns></returns>
        public JackpotAlarm Map(JackpotAlarmDto jackpotAlarmDto)
        {
            // A null DTO gives a null model, matching the model-to-DTO direction.
            if (jackpotAlarmDto != null)
            {
                return new JackpotAlarm
                {
                    jackpot_flags = jackpotAlarmDto.JackpotFlags,
                    terminal_name = jackpotAlarmDto.TerminalName,
                    provider_id = jackpotAlarmDto.ProviderId,
                    jackpot_amount = jackpotAlarmDto.JackpotAmount,
                    jackpot_quantity = jackpotAlarmDto.JackpotQuantity
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="jackpotAlarmsDto"></param>
        /// <returns></returns>
        public IEnumerable<JackpotAlarm> Map(IEnumerable<JackpotAlarmDto> jackpotAlarmsDto)
        {
            var jackpotAlarms = new List<JackpotAlarm>();

            // The returned list is built in full before it is returned, so adding items to or
            // removing items from the source afterward does not change it.
            if (jackpotAlarmsDto != null)
            {
                foreach (var item in jackpotAlarmsDto)
                {
                    jackpotAlarms.Add(Map(item));
                }
            }

            return jackpotAlarms;
        }
    }
}
