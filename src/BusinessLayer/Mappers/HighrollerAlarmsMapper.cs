/*
 * Converts high-roller alarm rows both ways between the data-access HighrollerAlarm model and
 * HighrollerAlarmDto, copying the same nine fields one to one. The alarm-creation flag and the new
 * flags status are copied as they are; this class only carries them across layers and makes no
 * decision from them. The list overloads map each element through the single-item overload of the
 * same direction and hold no state.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// HighrollerAlarmsMapper
    /// </summary>
    public class HighrollerAlarmsMapper : IHighrollerAlarmsMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="highrollerAlarmModel"></param>
        /// <returns></returns>
        public HighrollerAlarmDto Map(HighrollerAlarm highrollerAlarmModel)
        {
            // Null in gives null out, and the list overloads keep that null as an entry.
            if (highrollerAlarmModel != null)
            {
                return new HighrollerAlarmDto
                {
                    TerminalId = highrollerAlarmModel.terminal_id,
                    PlayedWonFlags = highrollerAlarmModel.played_won_flags,
                    ProviderId = highrollerAlarmModel.provider_id,
                    TerminalName = highrollerAlarmModel.terminal_name,
                    AlarmMessage = highrollerAlarmModel.alarm_message,
                    AlarmMessageParam = highrollerAlarmModel.alarm_message_param,
                    CreateAlarm = highrollerAlarmModel.create_alarm,
                    AccountId = highrollerAlarmModel.account_id,
                    NewFlagsStatus = highrollerAlarmModel.new_flags_status
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="highrollerAlarmsModel"></param>
        /// <returns></returns>
        public IEnumerable<HighrollerAlarmDto> Map(IEnumerable<HighrollerAlarm> highrollerAlarmsModel)
        {
            // Never returns null: a null source gives an empty list, so callers can iterate the
            // result without a check.
            var highrollerAlarmDtos = new List<HighrollerAlarmDto>();

            if (highrollerAlarmsModel != null)
            {
                foreach (var item in highrollerAlarmsModel)
                {
                    highrollerAlarmDtos.Add(Map(item));
                }
            }

            return highrollerAlarmDtos;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="highrollerAlarmDto"></param>
        /// <returns></returns>
        public HighrollerAlarm Map(HighrollerAlarmDto highrollerAlarmDto)
        {
            if (highrollerAlarmDto != null)
            {
                // Mirror of the model-to-DTO block. Both must list the same properties, or a round
                // trip drops whatever one side leaves out.
                return new HighrollerAlarm
                {
                    terminal_id = highrollerAlarmDto.TerminalId,
                    played_won_flags = highrollerAlarmDto.PlayedWonFlags,
                    provider_id = highrollerAlarmDto.ProviderId,
                    terminal_name = highrollerAlarmDto.TerminalName,
                    alarm_message = highrollerAlarmDto.AlarmMessage,
                    alarm_message_param = highrollerAlarmDto.AlarmMessageParam,
                    create_alarm = highrollerAlarmDto.CreateAlarm,
                    account_id = highrollerAlarmDto.AccountId,
                    new_flags_status = highrollerAlarmDto.NewFlagsStatus
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="highrollerAlarmsDto"></param>
        /// <returns></returns>
        public IEnumerable<HighrollerAlarm> Map(IEnumerable<HighrollerAlarmDto> highrollerAlarmsDto)
        {
            var highrollerAlarms = new List<HighrollerAlarm>();

            // The source is enumerated in full here, so a deferred query passed in runs at this
            // point, not when the result is read.
            if (highrollerAlarmsDto != null)
            {
                foreach (var item in highrollerAlarmsDto)
                {
                    highrollerAlarms.Add(Map(item));
                }
            }

            return highrollerAlarms;
        }
    }
}
