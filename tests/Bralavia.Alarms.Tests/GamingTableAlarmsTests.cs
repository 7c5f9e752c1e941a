/*
 * Exercises the gaming table alarm business logic, reached through GamingTableAlarmsController,
 * against rows written into the test host's transaction. NewHost seeds cashier movements across
 * several sessions, so the loss checks must pick the right sessions, movement types, cage currency
 * type and cashier. Exchange converts amounts and records each currency pair it is asked for.
 * Other tests cover the chips purchase lookup, settings read from the gaming table group, and the
 * failed responses for null inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
using Bralavia.Alarms.Application.Controllers;
using Bralavia.Enums;
using WELVOLIA.Common;
using WSI.Common;
using Xunit;

namespace Bralavia.Alarms.Tests
{
    public class GamingTableAlarmsTests
    {
        /// <summary>
        /// Written as CM_CASHIER_ID on the seeded movements and passed as the dto's TerminalId, so
        /// the logic is expected to select movements by that column.
        /// </summary>
        private const int CashierId = 5;

        /// <summary>
        /// Seeds sessions 11 to 14 for cashier 5 and session 15 for cashier 6. The chips colour
        /// row, the CASHIER_MOVEMENT 1 row and the other cashier's session are there to be left out
        /// of the loss sums.
        /// </summary>
        private static Host NewHost(params (string Group, string Subject, object Value)[] settings)
        {
            var host = new Host(settings);
            Movement(host, 11, CASHIER_MOVEMENT.CASH_CLOSING_SHORT, -1000, null);
            Movement(host, 12, CASHIER_MOVEMENT.CASH_CLOSING_SHORT, -100, null);
            Movement(host, 13, CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN, 50, "USD");
            Movement(host, 14, CASHIER_MOVEMENT.CASH_CLOSING_OVER, 30, "MXN");
            Movement(host, 14, CASHIER_MOVEMENT.GAMING_TABLE_GAME_NETWIN_CLOSE, 5, "USD");
            Movement(host, 14, CASHIER_MOVEMENT.CASH_CLOSING_OVER, 999, "MXN", (int)CageCurrencyType.ChipsColor);
            Movement(host, 14, (CASHIER_MOVEMENT)1, 777, "MXN");
            Movement(host, 15, CASHIER_MOVEMENT.CASH_CLOSING_OVER, 555, "MXN", cashierId: 6);
            return host;
        }

        /// <summary>
        /// A positive amount goes in CM_ADD_AMOUNT and a negative one, sign flipped, in
        /// CM_SUB_AMOUNT, the other column getting 0; for example -100 writes add 0 and sub 100. A
        /// null code becomes DBNull.
        /// </summary>
        private static void Movement(Host host, long sessionId, CASHIER_MOVEMENT type, decimal amount, string? isoCode, int cageCurrencyType = 0, int cashierId = CashierId)
        {
            host.Sql("INSERT INTO CASHIER_MOVEMENTS (CM_SESSION_ID, CM_CASHIER_ID, CM_DATE, CM_TYPE, CM_CAGE_CURRENCY_TYPE, CM_CURRENCY_ISO_CODE, CM_ADD_AMOUNT, CM_SUB_AMOUNT) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                sessionId, cashierId, DateTime.Now, (int)type, cageCurrencyType, (object?)isoCode ?? DBNull.Value, Math.Max(amount, 0), Math.Max(-amount, 0));
        }

        /// <summary>
        /// The host's exchange: a dollar is 20 pesos.
        /// </summary>
        private static Bralavia.Alarms.Application.CoreFramework.Func<Currency, string, string, IDbTransaction, Currency> Exchange(List<string> calls) =>
            (amount, from, to, transaction) =>
            {
                // Records every conversion asked for, so the tests can check which currency pairs
                // were converted.
                calls.Add(from + ">" + to);
                return from == "USD" && to == "MXN" ? (decimal)amount * 20 : amount;
            };

        [Fact]
        public void ThreeDaysLossSumsTheLastThreeSessionsInRegionalCurrency()
        {
            using var host = NewHost(("RegionalOptions", "CurrencyISOCode", "MXN"));
            var calls = new List<string>();

            var response = new GamingTableAlarmsController(host).GamingTableAlarmsBusinessLogic.CheckForAlarmGamblingTable3DaysLossFor(
                new CashierSessionInfoDto { TerminalId = CashierId, CashierSessionId = 14 }, Exchange(calls), host.Transaction);

            Assert.True(response.Success);
            // The last three sessions up to 14 are 12, 13 and 14: -100 short in 12, a 50 USD net
            // win in 13 at 20 = 1000, and in 14 30 MXN over plus 5 USD at 20 = 100, making 1030.
            // Session 11, the chips colour 999, the type 1 777 and cashier 6's 555 are all left
            // out.
            Assert.Equal(-100m + 1000 + 30 + 100, (decimal)response.DataOut);
            calls.Sort();
            // Exactly one conversion per currency code shows the amounts are grouped by currency
            // before converting, and the rows with no code add no call of their own.
            Assert.Equal(new[] { "MXN>MXN", "USD>MXN" }, calls);
        }

        [Fact]
        public void SessionLossSumsOneSessionInRegionalCurrency()
        {
            using var host = NewHost(("RegionalOptions", "CurrencyISOCode", "MXN"));
            Movement(host, 14, CASHIER_MOVEMENT.CASH_CLOSING_SHORT, -10, null);
            var calls = new List<string>();

            var response = new GamingTableAlarmsController(host).GamingTableAlarmsBusinessLogic.CheckForAlarmSessionLossFor(
                new CashierSessionInfoDto { TerminalId = CashierId, CashierSessionId = 14 }, Exchange(calls), host.Transaction);

            Assert.True(response.Success);
            // Only session 14 counts: 30 over, the added 10 short and 5 USD at 20 = 100, giving
            // 120.
            Assert.Equal(30m - 10 + 100, (decimal)response.DataOut);
            calls.Sort();
            Assert.Equal(new[] { "MXN>MXN", "USD>MXN" }, calls);
        }

        [Fact]
        public void ChipsPurchasesTellMinutesSinceTodaysLastSale()
        {
            using var host = new Host();
            foreach (var (code, minutesAgo, redeemable) in new[] { (OperationCode.CHIPS_SALE, 40, 100m), (OperationCode.CHIPS_SALE_WITH_RECHARGE, 25, 50m), (OperationCode.CHIPS_SALE, 5, 0m), ((OperationCode)1, 2, 10m) })
            {
                host.Sql("INSERT INTO ACCOUNT_OPERATIONS (AO_ACCOUNT_ID, AO_CODE, AO_DATETIME, AO_REDEEMABLE) VALUES (77, @p0, @p1, @p2)", (int)code, DateTime.Now.AddMinutes(-minutesAgo), redeemable);
            }
            // Account 78's only sale was an hour before today's midnight, so it falls outside
            // today.
            host.Sql("INSERT INTO ACCOUNT_OPERATIONS (AO_ACCOUNT_ID, AO_CODE, AO_DATETIME, AO_REDEEMABLE) VALUES (78, @p0, @p1, 10)", (int)OperationCode.CHIPS_SALE, DateTime.Today.AddHours(-1));
            var logic = new GamingTableAlarmsController(host).GamingTableAlarmsBusinessLogic;

            var bought = logic.HasCustomerChipsPurchases(77, host.Transaction).DataOut;
            var boughtYesterday = logic.HasCustomerChipsPurchases(78, host.Transaction).DataOut;

            Assert.True(bought.HasCustomerChipsPurchases);
            // The 25 minutes come from the recharge sale: the sale 5 minutes ago has zero
            // redeemable and code 1 is not a chips sale, so neither counts.
            Assert.Equal(25, bought.MinutesFromLastChipsSale);
            Assert.False(boughtYesterday.HasCustomerChipsPurchases);
            // With no sale found, the minutes answer is int.MaxValue.
            Assert.Equal(int.MaxValue, boughtYesterday.MinutesFromLastChipsSale);
        }

        [Fact]
        public void GamingTableSettingsReadTheirGroupWithDefaultsAndClamping()
        {
            const string group = "Alarms.GamingTables";
            // The third setting sits in another group, so a lookup of Missing in the gaming table
            // group finds nothing.
            using var host = new Host((group, "Loss.Limit", 90000), (group, "Minutes", 90), ("Alarms", "Missing", 3));
            var logic = new GamingTableAlarmsController(host).GamingTableAlarmsBusinessLogic;

            Assert.Equal(90000, logic.GetGeneralParamAlarmsGamingTables<int>("Loss.Limit"));
            Assert.Equal(90000m, logic.GetGeneralParamAlarmsGamingTables("Loss.Limit", 1m));
            Assert.Null(logic.GetGeneralParamAlarmsGamingTables<string>("Missing"));
            Assert.Equal(12.5m, logic.GetGeneralParamAlarmsGamingTables("Missing", 12.5m));
            // 90 is above the 1 to 60 range and is clamped to 60.
            Assert.Equal(60, logic.GetInt32GeneralParamAlarmsGamingTables("Minutes", 10, 1, 60));
            // The missing setting takes the default 0, which is then raised to the minimum 1.
            Assert.Equal(1, logic.GetInt32GeneralParamAlarmsGamingTables("Missing", 0, 1, 60));
        }

        [Fact]
        public void MissingSessionOrTransactionAnswersFailedResponse()
        {
            using var host = new Host();
            var logic = new GamingTableAlarmsController(host).GamingTableAlarmsBusinessLogic;

            var noSession = logic.CheckForAlarmGamblingTable3DaysLossFor(null!, Exchange(new List<string>()), host.Transaction);
            var noTransaction = logic.CheckForAlarmSessionLossFor(new CashierSessionInfoDto { CashierSessionId = 14 }, Exchange(new List<string>()), null!);
            var noPurchasesTransaction = logic.HasCustomerChipsPurchases(77, null!);

            Assert.False(noSession.Success);
            // The null dto is reported with this exact message rather than by throwing.
            Assert.Equal("CashierSessionInfoDto is null", noSession.Message);
            Assert.False(noTransaction.Success);
            Assert.False(noPurchasesTransaction.Success);
            Assert.Contains("transaction is null", noPurchasesTransaction.Message);
        }
    }
}
