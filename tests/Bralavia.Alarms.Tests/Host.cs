/*
 * Gives each test a connection to a shared TdsServer started once from Schema.sql, an open
 * transaction that every helper writes in and that is rolled back on Dispose, the settings rows,
 * and the callbacks the business logic calls, which record their arguments in public lists.
 * Settings are written on a separate connection before the transaction starts, so they are
 * committed and are cleared by the next Host rather than by rollback. Test parallelization is
 * turned off because every Host shares the server, WGDB.ConnectionString and the settings table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Bralavia.Constants.Legacy;
using Bralavia.Database;
using Bralavia.Logger;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bralavia.Alarms.Tests
{
    /// <summary>
    /// Does the host program's part for one test: the database connection on the SQL Server
    /// stand-in, an open transaction (rolled back at the end), the settings, and the functions the
    /// business logic calls back, which record what they are given.
    /// </summary>
    public sealed class Host : IDisposable, ILogger
    {
        /// <summary>
        /// Static, so the server is started once per test run and shared by all Host instances.
        /// </summary>
        private static readonly TdsServer Server = StartServer();

        public readonly SqlConnection Connection;
        public readonly SqlTransaction Transaction;
        public readonly List<string> Log = new List<string>();
        public readonly List<(long Code, long TerminalId, string SourceName, string Text, long? AccountId)> Alarms = new();
        public readonly List<(CustomAlarmsTypes Type, int TerminalId, int Bitmask)> Flags = new();
        public readonly List<(AlarmCode Code, int TerminalId, long AccountId)> Notifications = new();

        public Host(params (string Group, string Subject, object Value)[] settings)
        {
            // The static connection string is reset on every Host and points at the port the
            // shared server reports.
            WGDB.ConnectionString = $"Server=127.0.0.1,{Server.Port};User ID=host;Password=host;Encrypt=false";
            using (var connection = new SqlConnection(WGDB.ConnectionString))
            {
                connection.Open();
                // Settings are replaced outside the transaction, so they are committed and visible
                // to any connection, not only the test's.
                Execute(connection, null, "DELETE FROM GENERAL_PARAMS");
                foreach (var setting in settings)
                {
                    // Values are turned into text with the invariant culture, so 12.5m is stored
                    // as 12.5 whatever the machine's culture.
                    Execute(connection, null, "INSERT INTO GENERAL_PARAMS (GP_GROUP_KEY, GP_SUBJECT_KEY, GP_KEY_VALUE) VALUES (@p0, @p1, @p2)",
                        setting.Group, setting.Subject, Convert.ToString(setting.Value, System.Globalization.CultureInfo.InvariantCulture)!);
                }
            }
            Connection = new SqlConnection(WGDB.ConnectionString);
            Connection.Open();
            Transaction = Connection.BeginTransaction();
            // These deletes run inside the transaction, so each test starts from empty tables and
            // the rollback restores their earlier rows.
            foreach (var table in new[] { "TERMINALS", "TERMINAL_STATUS", "TERMINAL_SAS_METERS_HISTORY", "HANDPAYS", "ALARMS", "PLAY_SESSIONS", "CASHIER_MOVEMENTS", "ACCOUNT_OPERATIONS", "ACCOUNTS" })
            {
                Sql("DELETE FROM " + table);
            }
        }

        private static TdsServer StartServer()
        {
            var server = new TdsServer(0, Environment.GetEnvironmentVariable("STANDIN_POSTGRES") ?? Program.DefaultPostgres);
            server.Start(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
            return server;
        }

        public void Dispose()
        {
            // Disposing the transaction without a commit rolls back everything done through Sql,
            // including the table deletes.
            Transaction.Dispose();
            Connection.Dispose();
        }

        void ILogger.Log(string message) => Log.Add(message);

        /// <summary>
        /// Runs parameterised SQL in the test's transaction; the values are @p0, @p1...
        /// </summary>
        public int Sql(string sql, params object[] values) => Execute(Connection, Transaction, sql, values);

        /// <summary>
        /// The values of the first row that the SQL answers.
        /// </summary>
        public object[] Row(string sql, params object[] values)
        {
            using (var command = Command(Connection, Transaction, sql, values))
            using (var reader = command.ExecuteReader())
            {
                // Fails the test, naming the SQL, when no row comes back; only the first row is
                // read.
                Assert.True(reader.Read(), "no row: " + sql);
                var row = new object[reader.FieldCount];
                // Database nulls arrive in the array as DBNull.Value, not null.
                reader.GetValues(row);
                return row;
            }
        }

        private static int Execute(SqlConnection connection, SqlTransaction? transaction, string sql, params object[] values)
        {
            using (var command = Command(connection, transaction, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static SqlCommand Command(SqlConnection connection, SqlTransaction? transaction, string sql, object[] values)
        {
            var command = new SqlCommand(sql, connection, transaction);
            for (var index = 0; index < values.Length; index++)
            {
                // Parameter names follow each value's index, so the SQL must use @p0, @p1 and so
                // on in the order of the values; the SQL type is inferred from each value.
                command.Parameters.AddWithValue("@p" + index, values[index]);
            }
            return command;
        }

        /// <summary>
        /// A terminal with its status flags.
        /// </summary>
        public void Terminal(int terminalId, int playedWonFlags = 0, int jackpotFlags = 0, int billFlags = 0, decimal? theoreticalPayout = null)
        {
            // Each terminal gets the name T plus its id and provider PROV; a null payout is
            // written as DBNull.
            Sql("INSERT INTO TERMINALS (TE_TERMINAL_ID, TE_NAME, TE_PROVIDER_ID, TE_THEORETICAL_PAYOUT) VALUES (@p0, @p1, @p2, @p3)",
                terminalId, "T" + terminalId, "PROV", (object?)theoreticalPayout ?? DBNull.Value);
            Sql("INSERT INTO TERMINAL_STATUS (TS_TERMINAL_ID, TS_PLAYED_WON_FLAGS, TS_JACKPOT_FLAGS, TS_BILL_FLAGS) VALUES (@p0, @p1, @p2, @p3)",
                terminalId, playedWonFlags, jackpotFlags, billFlags);
        }

        /// <summary>
        /// The host's alarm register: records the alarm and hands back an id.
        /// </summary>
        public Bralavia.Alarms.Application.CoreFramework.Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, IDbTransaction, long?, bool> Register =>
            (AlarmSourceCode sourceCode, long sourceId, string sourceName, long alarmCode, string text, AlarmSeverity severity, DateTime dateTime,
             bool reported, DateTime reportedDateTime, out long alarmId, IDbTransaction transaction, long? accountId) =>
            {
                Alarms.Add((alarmCode, sourceId, sourceName, text, accountId));
                // Ids are the count after adding, so they run 1, 2, 3 in registration order within
                // one Host. Severity, dates and the reported flag are not recorded, and the call
                // always succeeds.
                alarmId = Alarms.Count;
                return true;
            };

        /// <summary>
        /// The terminal name is dropped from the record.
        /// </summary>
        public Action<AlarmCode, int, string, long> Notify =>
            (code, terminalId, name, accountId) => Notifications.Add((code, terminalId, accountId));

        /// <summary>
        /// The host's terminal status write: records the bitmask and stores it in the column the
        /// alarm type's flags are read from.
        /// </summary>
        public Func<CustomAlarmsTypes, int, int, long, IDbTransaction, bool> SetFlags =>
            (type, terminalId, bitmask, alarmId, transaction) =>
            {
                Flags.Add((type, terminalId, bitmask));
                // JACKPOT and CANCELED_CREDIT map to TS_JACKPOT_FLAGS, COUNTERFEIT to
                // TS_BILL_FLAGS and every other type to TS_PLAYED_WON_FLAGS, so later reads of
                // that column see the new bitmask.
                var column = type == CustomAlarmsTypes.JACKPOT || type == CustomAlarmsTypes.CANCELED_CREDIT ? "TS_JACKPOT_FLAGS"
                    : type == CustomAlarmsTypes.COUNTERFEIT ? "TS_BILL_FLAGS" : "TS_PLAYED_WON_FLAGS";
                // Writes through the test's own transaction, not the one passed in; a terminal
                // without a status row gets no update, yet the call still returns true.
                Sql($"UPDATE TERMINAL_STATUS SET {column} = @p0 WHERE TS_TERMINAL_ID = @p1", bitmask, terminalId);
                return true;
            };
    }
}
