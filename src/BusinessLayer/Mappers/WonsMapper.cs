/*
 * Maps won alarm records between the data model and WonAlarmDto. The single-item overloads return
 * null for null input. The collection overloads build a new list by calling a single-item overload
 * for each element.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    /// <summary>
    /// Converts won alarm records between the data model and the DTO; the model-to-DTO direction
    /// copies ten fields, the won figures among them, and the reverse direction seven.
    /// </summary>
    public class WonsMapper : IWonsMapper
    {
        /// <summary>
        /// Copies the won figures, the terminal and provider fields, the alarm message fields and
        /// the create flag. A null model returns null.
        /// </summary>
        public WonAlarmDto Map(WonAlarm wonAlarmModel)
        {
            if (wonAlarmModel != null)
            {
                return new WonAlarmDto
                {
                    AlarmType = wonAlarmModel.alarm_type,
                    WonFlags = wonAlarmModel.won_flags,
                    WonAmount = wonAlarmModel.won_amount,
                    WonQuantity = wonAlarmModel.won_quantity,
                    TerminalName = wonAlarmModel.terminal_name,
                    ProviderId = wonAlarmModel.provider_id,
                    TerminalId = wonAlarmModel.terminal_id,
                    AlarmMessage = wonAlarmModel.alarm_message,
                    AlarmMessageParam = wonAlarmModel.alarm_message_param,
                    CreateAlarm = wonAlarmModel.create_alarm
                };
            }

            return null;
        }

        public IEnumerable<WonAlarmDto> Map(IEnumerable<WonAlarm> wonAlarmsModel)
        {
            // The list is filled immediately, so later changes to the input sequence do not affect
            // it. Null input gives an empty list, and null elements become null entries.
            List<WonAlarmDto> wonAlarmDto = new List<WonAlarmDto>();

            if (wonAlarmsModel != null)
            {
                foreach (WonAlarm alarm in wonAlarmsModel)
                {
                    wonAlarmDto.Add(Map(alarm));
                }
            }

            return wonAlarmDto;
        }

        /// <summary>
        /// won_flags, won_amount and won_quantity are not assigned here. A model-to-DTO-to-model
        /// round trip therefore does not carry them back, and they keep whatever value WonAlarm
        /// gives them on construction.
        /// </summary>
        public WonAlarm Map(WonAlarmDto wonAlarmDto)
        {
            if (wonAlarmDto != null)
            {
                return new WonAlarm
                {
                    alarm_type = wonAlarmDto.AlarmType,
                    terminal_name = wonAlarmDto.TerminalName,
                    provider_id = wonAlarmDto.ProviderId,
                    terminal_id = wonAlarmDto.TerminalId,
                    alarm_message = wonAlarmDto.AlarmMessage,
                    alarm_message_param = wonAlarmDto.AlarmMessageParam,
                    create_alarm = wonAlarmDto.CreateAlarm
                };
            }

            return null;
        }

        public IEnumerable<WonAlarm> Map(IEnumerable<WonAlarmDto> wonAlarmsDto)
        {
            // Mirrors the model-to-DTO collection overload: an empty list for null input and a
            // null entry for each null element.
            List<WonAlarm> wonAlarms = new List<WonAlarm>();

            if (wonAlarmsDto != null)
            {
                foreach (WonAlarmDto alarm in wonAlarmsDto)
                {
                    // alarm is typed WonAlarmDto, so overload resolution picks the DTO-to-model
                    // single-item Map.
                    wonAlarms.Add(Map(alarm));
                }
            }

            return wonAlarms;
        }
    }
}
