/*
 * Converts payout alarm rows both ways between the data-access PayoutAlarm model and
 * PayoutAlarmDto. It copies bill flags, terminal name and id, provider id and the four payout
 * figures unchanged. The calculated payout is copied as stored; nothing here derives it from the
 * theoretical, played or won values. The list overloads call the single-item overload of the same
 * direction for each element and keep no state.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// PayoutsMapper
    /// </summary>
    public class PayoutsMapper : IPayoutsMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="payoutAlarmModel"></param>
        /// <returns></returns>
        public PayoutAlarmDto Map(PayoutAlarm payoutAlarmModel)
        {
            // A null model returns null, so no partly filled DTO is ever produced.
            if (payoutAlarmModel != null)
            {
                return new PayoutAlarmDto
                {
                    BillFlags = payoutAlarmModel.bill_flags,
                    TerminalName = payoutAlarmModel.terminal_name,
                    ProviderId = payoutAlarmModel.provider_id,
                    PayoutTheorical = payoutAlarmModel.payout_theorical,
                    PayoutPlayed = payoutAlarmModel.payout_played,
                    PayoutWon = payoutAlarmModel.payout_won,
                    PayoutCalculated = payoutAlarmModel.payout_calculated,
                    TerminalId = payoutAlarmModel.terminal_id
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="payoutAlarmsModel"></param>
        /// <returns></returns>
        public IEnumerable<PayoutAlarmDto> Map(IEnumerable<PayoutAlarm> payoutAlarmsModel)
        {
            // Created first so that a null source returns an empty list instead of null.
            var payoutAlarmDtos = new List<PayoutAlarmDto>();

            if (payoutAlarmsModel != null)
            {
                // For an input of [a, null], the result is [DTO of a, null]: count and order
                // always match the input.
                foreach (var item in payoutAlarmsModel)
                {
                    payoutAlarmDtos.Add(Map(item));
                }
            }

            return payoutAlarmDtos;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="payoutAlarmDto"></param>
        /// <returns></returns>
        public PayoutAlarm Map(PayoutAlarmDto payoutAlarmDto)
        {
            // Same null rule as the model-to-DTO overload: a null DTO gives a null model.
            if (payoutAlarmDto != null)
            {
                return new PayoutAlarm
                {
                    bill_flags = payoutAlarmDto.BillFlags,
                    terminal_name = payoutAlarmDto.TerminalName,
                    provider_id = payoutAlarmDto.ProviderId,
                    payout_theorical = payoutAlarmDto.PayoutTheorical,
                    payout_played = payoutAlarmDto.PayoutPlayed,
                    payout_won = payoutAlarmDto.PayoutWon,
                    payout_calculated = payoutAlarmDto.PayoutCalculated,
                    terminal_id = payoutAlarmDto.TerminalId
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="payoutAlarmsDto"></param>
        /// <returns></returns>
        public IEnumerable<PayoutAlarm> Map(IEnumerable<PayoutAlarmDto> payoutAlarmsDto)
        {
            var payoutAlarms = new List<PayoutAlarm>();

            // As in the other list overload, a null input sequence yields an empty list of models.
            if (payoutAlarmsDto != null)
            {
                foreach (var item in payoutAlarmsDto)
                {
                    payoutAlarms.Add(Map(item));
                }
            }

            return payoutAlarms;
        }
    }
}
