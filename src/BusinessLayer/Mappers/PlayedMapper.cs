/*
 * Converts played alarm records in both directions between the data model's snake_case fields and
 * PlayedAlarmDto. The same six fields are copied each way, so a round trip keeps those values. The
 * collection overloads call the single-item overloads for each element, so the single-item null
 * rules apply per element.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    public class PlayedMapper : IPlayedsMapper
    {
        /// <summary>
        /// A null model returns null instead of throwing.
        /// </summary>
        public PlayedAlarmDto Map(PlayedAlarm playedAlarmModel)
        {
            if (playedAlarmModel != null)
            {
                return new PlayedAlarmDto
                {
                    PlayedFlags = playedAlarmModel.played_flags,
                    TerminalName = playedAlarmModel.terminal_name,
                    ProviderId = playedAlarmModel.provider_id,
                    PlayedAmount = playedAlarmModel.played_amount,
                    PlayedQuantity = playedAlarmModel.played_quantity,
                    TerminalId = playedAlarmModel.terminal_id
                };
            }

            return null;
        }

        /// <summary>
        /// Always returns a newly built list. A null input gives an empty list, and a null element
        /// becomes a null entry because the single-item Map returns null for it.
        /// </summary>
        public IEnumerable<PlayedAlarmDto> Map(IEnumerable<PlayedAlarm> playedAlarmsModel)
        {
            List<PlayedAlarmDto> playedAlarmDtos = new List<PlayedAlarmDto>();

            if (playedAlarmsModel != null)
            {
                foreach (PlayedAlarm alarm in playedAlarmsModel)
                {
                    // alarm is typed PlayedAlarm, so overload resolution picks the model-to-DTO
                    // single-item Map.
                    playedAlarmDtos.Add(Map(alarm));
                }
            }

            return playedAlarmDtos;
        }

        /// <summary>
        /// Reverse of the model-to-DTO Map: writes the same six fields back, and null input returns
        /// null.
        /// </summary>
        public PlayedAlarm Map(PlayedAlarmDto playedAlarmDto)
        {
            if (playedAlarmDto != null)
            {
                return new PlayedAlarm
                {
                    played_flags = playedAlarmDto.PlayedFlags,
                    terminal_name = playedAlarmDto.TerminalName,
                    provider_id = playedAlarmDto.ProviderId,
                    played_amount = playedAlarmDto.PlayedAmount,
                    played_quantity = playedAlarmDto.PlayedQuantity,
                    terminal_id = playedAlarmDto.TerminalId
                };
            }

            return null;
        }

        /// <summary>
        /// Follows the same rules as the model-to-DTO collection overload: a new list, empty for
        /// null input, with null entries for null elements.
        /// </summary>
        public IEnumerable<PlayedAlarm> Map(IEnumerable<PlayedAlarmDto> playedAlarmsDto)
        {
            List<PlayedAlarm> playedAlarms = new List<PlayedAlarm>();

            if (playedAlarmsDto != null)
            {
                foreach (PlayedAlarmDto alarm in playedAlarmsDto)
                {
                    playedAlarms.Add(Map(alarm));
                }
            }

            return playedAlarms;
        }
    }
}
