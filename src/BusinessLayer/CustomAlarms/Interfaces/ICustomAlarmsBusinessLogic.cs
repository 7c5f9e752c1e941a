/*
 * Contract for checking a terminal's custom alarms and registering them through caller-supplied
 * callbacks, plus a high-roller check over players. Every database step runs in the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Interfaces
{
    using Bralavia.Alarms.Application.CoreFramework;

    public interface ICustomAlarmsBusinessLogic
    {
        /// <summary>
        /// Func here is the CoreFramework delegate, because a using inside the namespace takes
        /// precedence over System. Its register form carries an out parameter for the new alarm id,
        /// which the host's lambda fills.
        /// </summary>
        bool ConditionalRegister(CustomAlarmDto customAlarmDto
            , Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, IDbTransaction, long?, bool> registerFunction
            , Action<AlarmCode, int, string, long> createPlayerNotificationAction
            , Func<int, int, bool> isLevelAllowedFunction
            , Func<CustomAlarmsTypes, int, int, long, IDbTransaction, bool> terminalStatusdbSetValuesFunction
            , IDbTransaction transaction);

        IEnumerable<HighrollerAlarmDto> GetHighrollerAlarm(IEnumerable<CustomerPlayerDto> customersPlayingDto, Func<int, int, bool> isLevelAllowed, IDbTransaction transaction);

        bool SetStatusBitmaskAndInsertAlarm(AlarmDto alarmDto
            , Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, IDbTransaction, long?, bool> registerFunction
            , Action<AlarmCode, int, string, long> createPlayerNotificationAction
            , Func<CustomAlarmsTypes, int, int, long, IDbTransaction, bool> terminalStatusdbSetValuesFunction
            , IDbTransaction transaction);
    }
}
