// Does the host program's part: sets the database connection, creates the three controllers with a
// console logger and, in one transaction, runs the terminal alarms and the gaming-table checks for
// the terminal, account and cashier session given, and the account's birthday alarm: HostExample TERMINAL_ID ACCOUNT_ID CASHIER_SESSION_ID.
// Setting STANDIN_CONNECTION: the SqlClient connection string (default the stand-in on 127.0.0.1:14330).
using System;
using System.Data;
using System.Data.SqlClient;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
using Bralavia.Alarms.Application.Controllers;
using Bralavia.Constants.Legacy;
using Bralavia.Database;
using Bralavia.Logger;
using WSI.Common;

namespace HostExample
{
    /// <summary>
    /// Writes every log message to standard error, so the controllers' trace output stays apart
    /// from the results this program prints to standard output.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Log(string message) => Console.Error.WriteLine(message);
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The three arguments are read before anything else. A missing one throws
            // IndexOutOfRangeException and one that is not a number throws FormatException, so the
            // program stops before touching the database.
            var terminalId = int.Parse(args[0]);
            var accountId = long.Parse(args[1]);
            var cashierSessionId = long.Parse(args[2]);
            // When the environment setting is present, it replaces the whole default connection
            // string. The result is stored in WGDB before the controllers are created and before
            // the connection below is opened from it.
            WGDB.ConnectionString = Environment.GetEnvironmentVariable("STANDIN_CONNECTION") ?? "Server=127.0.0.1,14330;User ID=host;Password=host;Encrypt=false";
            var logger = new ConsoleLogger();
            // All three controllers share the one console logger, and only the business-logic
            // object each one exposes is kept.
            var alarms = new AlarmsController(logger).AlarmsBusinessLogic;
            var customAlarms = new CustomAlarmsController(logger).CustomAlarmsBusinessLogic;
            var gamingTableAlarms = new GamingTableAlarmsController(logger).GamingTableAlarmsBusinessLogic;

            using (var connection = new SqlConnection(WGDB.ConnectionString))
            {
                connection.Open();
                // Every call below runs in this one transaction, and nothing is kept until Commit
                // at the end. An exception before then leaves the transaction uncommitted, and
                // disposing it rolls it back.
                using (var transaction = connection.BeginTransaction())
                {
                    // Each custom alarm type gets one ConditionalRegister call, in this fixed
                    // order, and the program prints whether it registered.
                    foreach (var type in new[] { CustomAlarmsTypes.PAYOUT, CustomAlarmsTypes.JACKPOT, CustomAlarmsTypes.CANCELED_CREDIT, CustomAlarmsTypes.COUNTERFEIT, CustomAlarmsTypes.PLAYED, CustomAlarmsTypes.WON })
                    {
                        // The callbacks only print. The register callback reports success with
                        // alarm id 0, so it writes no alarm row itself; the level check allows
                        // every level; and the terminal status callback reports success. Because
                        // the register lambda has an out parameter, it matches the CoreFramework
                        // delegate the interface declares, not System.Func.
                        var registered = customAlarms.ConditionalRegister(new CustomAlarmDto { TerminalId = terminalId, AlarmType = type },
                            (AlarmSourceCode sourceCode, long sourceId, string sourceName, long alarmCode, string text, AlarmSeverity severity, DateTime dateTime,
                             bool reported, DateTime reportedDateTime, out long alarmId, IDbTransaction tx, long? account) =>
                            {
                                Console.WriteLine($"  alarm {alarmCode} on {sourceName}: {text}");
                                alarmId = 0;
                                return true;
                            },
                            (code, terminal, name, account) => Console.WriteLine($"  notify {code} account {account}"),
                            (level, limit) => true,
                            (alarmType, terminal, bitmask, alarmId, tx) =>
                            {
                                Console.WriteLine($"  terminal {terminal} flags {bitmask}");
                                return true;
                            },
                            transaction);
                        Console.WriteLine($"{type}: {registered}");
                    }

                    var session = new CashierSessionInfoDto { TerminalId = terminalId, CashierSessionId = cashierSessionId };
                    // The exchange function hands back the amount unchanged whatever the
                    // currencies, so amounts in any currency are counted as if already converted.
                    Bralavia.Alarms.Application.CoreFramework.Func<Currency, string, string, IDbTransaction, Currency> exchange = (amount, from, to, tx) => amount;
                    Console.WriteLine("3 days loss: " + gamingTableAlarms.CheckForAlarmGamblingTable3DaysLossFor(session, exchange, transaction).DataOut);
                    Console.WriteLine("session loss: " + gamingTableAlarms.CheckForAlarmSessionLossFor(session, exchange, transaction).DataOut);
                    var purchases = gamingTableAlarms.HasCustomerChipsPurchases(accountId, transaction).DataOut;
                    Console.WriteLine($"chips bought today: {purchases.HasCustomerChipsPurchases}, minutes ago: {purchases.MinutesFromLastChipsSale}");
                    // AlarmsBusinessLogic returns a data-access error as a failed response rather
                    // than throwing it, so Commit is still reached after a failure here.
                    Console.WriteLine("birthday alarm: " + alarms.GetBirthDayAlarm(accountId, transaction).DataOut);
                    transaction.Commit();
                }
            }
        }
    }
}
