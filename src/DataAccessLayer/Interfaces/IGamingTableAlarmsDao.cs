/*
 * Reads gaming-table cashier movements for the loss checks, by terminal or by cashier session,
 * with the regional currency's ISO code. It also reads the minutes since an account's last chip
 * sale, as a nullable int.
 */
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.DataAccessLayer.Interfaces
{
    public interface IGamingTableAlarmsDao
    {
        IEnumerable<GamingTableCashierMovements> GetGamblingTable3DaysLossFor(int terminalId, string regionalCurrencyIsoCode, IDbTransaction transaction);

        IEnumerable<GamingTableCashierMovements> GetAlarmSessionLossFor(long cashierSessionId, string regionalCurrencyIsoCode, IDbTransaction transaction);

        int? GetMinutesFromLastChipsSale(long accountId, IDbTransaction transaction);
    }
}
