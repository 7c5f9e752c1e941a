/*
 * Runs the queries that feed gaming table alarms, all inside a transaction the caller supplies.
 * The two loss queries sum cashier movement amounts (additions minus subtractions) for the
 * shortage, overage and gaming table net win movement types. Both leave out colour chips and group
 * the totals by cage currency type and currency ISO code. One query covers a cashier's three
 * highest session ids and the other covers a single session. Both go through the base class's
 * ExecuteAdapterFill and convert the first table with the injected IDataSetConverter. The third
 * query returns the whole minutes since an account's last redeemable chips sale on or after
 * dbo.TodayOpening(0), or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Alarms.Application.DataAccessLayer.Services;
using Bralavia.Drawings.Application.DataAccessLayer.Daos;
using Bralavia.Drawings.Application.Services.Extensions;
using Bralavia.Enums;
using Bralavia.Logger;
using WELVOLIA.Common;

namespace Bralavia.Alarms.Application.DataAccessLayer.Daos
{
    public class GamingTableAlarmsDao : BaseDao, IGamingTableAlarmsDao
    {
        private readonly IExtendedLogger _logger;
        private readonly IDataSetConverter _dataSetConverter;

        public GamingTableAlarmsDao(IExtendedLogger logger, IDataSetConverter dataSetConverter)
        {
            _logger = logger;
            _dataSetConverter = dataSetConverter;
        }

        public IEnumerable<GamingTableCashierMovements> GetGamblingTable3DaysLossFor(int terminalId,
            string regionalCurrencyIsoCode, IDbTransaction transaction)
        {
            _logger.Trace($"Enter GamingTableAlarmsDao.GetGamblingTable3DaysLossFor(terminalId: '{terminalId}'," +
                          $"regionalCurrencyIsoCode: {regionalCurrencyIsoCode})");
            var query = new StringBuilder();
            query.AppendLine("   SELECT   CM_CAGE_CURRENCY_TYPE                                                      ");
            // A movement without an ISO code is reported under the regional currency. The GROUP BY
            // repeats the same expression, so a NULL-coded row of 100 and a regional-coded row of
            // -30 merge into one group with AMOUNT 70.
            query.AppendLine("          , ISNULL(CM_CURRENCY_ISO_CODE, @pRegionalIsoCode) CM_CURRENCY_ISO_CODE       ");
            // Each row contributes its addition minus its subtraction. For example, a movement
            // with add 0 and sub 150 adds -150 to its group's AMOUNT.
            query.AppendLine("          , SUM(CM_ADD_AMOUNT - CM_SUB_AMOUNT) AMOUNT                                  ");
            query.AppendLine("     FROM   CASHIER_MOVEMENTS  WITH (INDEX (IX_cm_date_type))                          ");
            // DISTINCT is applied before TOP, so this yields three different session ids, highest
            // first. A cashier with fewer sessions uses all of them, and a cashier with none gives
            // an empty result.
            query.AppendLine(" WHERE   CM_SESSION_ID IN (SELECT   DISTINCT TOP 3 CM_SESSION_ID                       ");
            query.AppendLine("                             FROM   CASHIER_MOVEMENTS  WITH (INDEX (IX_cm_date_type))  ");
            query.AppendLine("                            WHERE   CM_CASHIER_ID = @pCashierId                        ");
            query.AppendLine("                         ORDER BY   CM_SESSION_ID DESC)                                ");
            query.AppendLine("      AND   CM_TYPE IN (@pCashClosingShort,                                            ");
            query.AppendLine("                        @pCashClosingOver,                                             ");
            query.AppendLine("                        @pGamingTableGameNetwin,                                       ");
            query.AppendLine("                        @pGamingTableGameNetwinClose)                                  ");
            query.AppendLine("      AND   CM_CASHIER_ID = @pCashierId                                                ");
            // With one value, NOT IN acts as an inequality test. Rows whose cage currency type is
            // NULL are dropped too, because the comparison is unknown.
            query.AppendLine("      AND   CM_CAGE_CURRENCY_TYPE NOT IN (@pColorChips)                                ");
            query.AppendLine(" GROUP BY   CM_CAGE_CURRENCY_TYPE                                                      ");
            query.AppendLine("          , ISNULL(CM_CURRENCY_ISO_CODE, @pRegionalIsoCode)                            ");

            // The movement types and the colour chip exclusion match GetAlarmSessionLossFor; only
            // the id parameter differs between the two queries.
            IDictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"@pCashierId", terminalId},
                {"@pCashClosingShort", CASHIER_MOVEMENT.CASH_CLOSING_SHORT},
                {"@pCashClosingOver", CASHIER_MOVEMENT.CASH_CLOSING_OVER},
                {"@pGamingTableGameNetwin", CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN},
                {"@pGamingTableGameNetwinClose", CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN_CLOSE},
                {"@pColorChips", CageCurrencyType.ChipsColor},
                {"@pRegionalIsoCode", regionalCurrencyIsoCode}
            };

            // Only the first table of the returned data set is converted, so the query must stay a
            // single result set.
            var dataSet = ExecuteAdapterFill(transaction, query.ToString(), 0, CommandType.Text, parameters);
            var result = _dataSetConverter.Convert<GamingTableCashierMovements>(dataSet.Tables[0]);

            _logger.Trace($"Leave GamingTableAlarmsDao.GetGamblingTable3DaysLossFor(). Return: {result.ToJson()}");
            return result;
        }

        /// <summary>
        /// Uses the same aggregation as the three-session query, but limited to one session id and
        /// hinted to the session index instead of the date and type index.
        /// </summary>
        public IEnumerable<GamingTableCashierMovements> GetAlarmSessionLossFor(long cashierSessionId,
            string regionalCurrencyIsoCode, IDbTransaction transaction)
        {
            _logger.Trace($"Enter GamingTableAlarmsDao.GetAlarmSessionLossFor(cashierSessionId: '{cashierSessionId}'," +
                          $"regionalCurrencyIsoCode: {regionalCurrencyIsoCode})");
            var query = new StringBuilder();
            query.AppendLine("   SELECT   CM_CAGE_CURRENCY_TYPE                                                ");
            // A movement without an ISO code is reported and grouped under the regional currency.
            query.AppendLine("          , ISNULL(CM_CURRENCY_ISO_CODE, @pRegionalIsoCode) CM_CURRENCY_ISO_CODE ");
            query.AppendLine("          , SUM(CM_ADD_AMOUNT - CM_SUB_AMOUNT) AMOUNT                            ");
            query.AppendLine("     FROM   CASHIER_MOVEMENTS  WITH (INDEX (IX_cm_session_id))                   ");
            query.AppendLine("    WHERE   CM_SESSION_ID = @pCashierSessionId                                   ");
            query.AppendLine("      AND   CM_TYPE IN (@pCashClosingShort,                                      ");
            query.AppendLine("                        @pCashClosingOver,                                       ");
            query.AppendLine("                        @pGamingTableGameNetwin,                                 ");
            query.AppendLine("                        @pGamingTableGameNetwinClose)                            ");
            query.AppendLine("      AND   CM_CAGE_CURRENCY_TYPE NOT IN (@pColorChips)                          ");
            query.AppendLine(" GROUP BY   CM_CAGE_CURRENCY_TYPE                                                ");
            query.AppendLine("          , ISNULL(CM_CURRENCY_ISO_CODE, @pRegionalIsoCode)                      ");

            IDictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"@pCashierSessionId", cashierSessionId},
                {"@pCashClosingShort", CASHIER_MOVEMENT.CASH_CLOSING_SHORT},
                {"@pCashClosingOver", CASHIER_MOVEMENT.CASH_CLOSING_OVER},
                {"@pGamingTableGameNetwin", CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN},
                {"@pGamingTableGameNetwinClose", CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN_CLOSE},
                {"@pColorChips", CageCurrencyType.ChipsColor},
                {"@pRegionalIsoCode", regionalCurrencyIsoCode}
            };

            // As above, only the first result table is converted into movements.
            var dataSet = ExecuteAdapterFill(transaction, query.ToString(), 0, CommandType.Text, parameters);
            var result = _dataSetConverter.Convert<GamingTableCashierMovements>(dataSet.Tables[0]);

            _logger.Trace($"Leave GamingTableAlarmsDao.GetAlarmSessionLossFor(). Return: {result.ToJson()}");
            return result;
        }

        /// <summary>
        /// Returns the whole minutes since the account's latest chips sale with a positive
        /// redeemable amount on or after dbo.TodayOpening(0). Returns null when no such sale
        /// exists.
        /// </summary>
        public int? GetMinutesFromLastChipsSale(long accountId, IDbTransaction transaction)
        {
            _logger.Trace($"Enter GamingTableAlarmsDao.GetCustomerChipsPurchases(accountId : '{accountId}')");

            if (transaction == null)
            {
                throw new Exception("GamingTableAlarmsDao.GetMinutesFromLastChipsSale -> 'transaction is null' ");
            }

            int? result = null;

            var query = new StringBuilder();
            // MAX over no rows gives NULL, and DATEDIFF of NULL stays NULL. The seconds are
            // divided by 60 with integer division, so 179 seconds becomes 2 minutes.
            query.AppendLine("SELECT   DATEDIFF(SECOND, MAX(ao_datetime), GETDATE()) / 60 AS MINUTES ");
            query.AppendLine("  FROM   ACCOUNT_OPERATIONS                                            ");
            query.AppendLine(" WHERE   AO_CODE IN (@pChipsSale, @pChipsSaleWithRecharge)             ");
            // Sales made before the value returned by dbo.TodayOpening(0) are ignored, so an
            // earlier sale still produces null.
            query.AppendLine("   AND   AO_DATETIME >= dbo.TodayOpening(0)                            ");
            query.AppendLine("   AND   AO_ACCOUNT_ID = @pAccountId                                   ");
            query.AppendLine("   AND   AO_REDEEMABLE > 0                                             ");

            using (var sqlCommand = new SqlCommand(query.ToString(), (SqlConnection) transaction.Connection,
                       (SqlTransaction) transaction))
            {
                sqlCommand.Parameters.Add("@pAccountId", SqlDbType.BigInt).Value = accountId;
                sqlCommand.Parameters.Add("@pChipsSaleWithRecharge", SqlDbType.Int).Value = OperationCode.CHIPS_SALE_WITH_RECHARGE;
                // Bound by name, so the order of these calls does not need to follow the order of
                // the IN list.
                sqlCommand.Parameters.Add("@pChipsSale", SqlDbType.Int).Value = OperationCode.CHIPS_SALE;

                using (var reader = sqlCommand.ExecuteReader())
                {
                    // An aggregate without GROUP BY returns one row even when nothing matches, so
                    // Read succeeds and the DBNull check below covers the no-sale case.
                    if (reader.Read())
                    {
                        result = reader.IsDBNull(0) ? (int?) null : reader.GetInt32(0);
                    }
                }
            }

            _logger.Trace($"Leave GamingTableAlarmsDao.GetMinutesFromLastChipsSale(). Return: {result}");
            return result;
        }
    }
}
