/*
 * Reads the data behind each custom alarm type for one terminal, plus an account's last
 * high-roller alarm, all within the caller's transaction. Payouts come back as a sequence and
 * every other type as one model. The high-roller date is nullable, so it can come back with no
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.DataAccessLayer.Interfaces
{
    public interface ICustomAlarmsDao
    {
        IEnumerable<PayoutAlarm> GetPayoutAlarm(int terminalId, IDbTransaction transaction);

        JackpotAlarm GetJackpotAlarm(int terminalId, IDbTransaction transaction);

        CanceledCreditAlarm GetCanceledCredit(int terminalId, IDbTransaction transaction);

        CounterFeitAlarm GetCounterFeitAlarm(int terminalId, IDbTransaction transaction);

        PlayedAlarm GetPlayedAlarm(int terminalId, IDbTransaction transaction);

        WonAlarm GetWonAlarm(int terminalId, IDbTransaction transaction);

        DateTime? GetLastHighrollerAlarm(long accountId, IDbTransaction transaction);
    }
}
