// SQL Server stand-in: a small server that speaks SQL Server's wire protocol (TDS 7.4) on
// 127.0.0.1, as far as System.Data.SqlClient needs it (login without TLS, SQL batches,
// sp_executesql and stored procedure calls, transactions), and runs each statement on
// PostgreSQL through Npgsql, one PostgreSQL connection per client connection. It stands in for
// the casino's SQL Server, which no machine here runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServerStandIn
{
    public class TdsServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _postgresConnectionString;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public TdsServer(int port, string postgresConnectionString)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _postgresConnectionString = postgresConnectionString;
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Applies the schema script and the database routines, then accepts clients.
        /// </summary>
        public void Start(string schemaPath)
        {
            ApplySchema(File.ReadAllText(schemaPath));
            _listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(client => client.Close());
            }
        }

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    lock (_clients)
                    {
                        _clients.Add(client);
                    }
                    new Thread(() => new TdsSession(client, _postgresConnectionString).Run()) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Runs each statement of the T-SQL schema script, skipping objects that already exist, and
        /// (re)creates the routines the module calls on the server.
        /// </summary>
        private void ApplySchema(string script)
        {
            using (var connection = new NpgsqlConnection(_postgresConnectionString))
            {
                connection.Open();
                foreach (var statement in script.Split(';'))
                {
                    if (statement.Trim().Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        using (var command = new NpgsqlCommand(SqlTranslator.Translate(statement, new string[0]), connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (PostgresException exception) when (exception.SqlState == PostgresErrorCodes.DuplicateTable || exception.SqlState == PostgresErrorCodes.DuplicateObject)
                    {
                    }
                }
                using (var command = new NpgsqlCommand(Routines, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// dbo.TodayOpening: the start of the gaming day, today's midnight. BirthDayAlarm: 1 when the
        /// account holder's birthday is today, 2 when it falls within the next
        /// Accounts / Player.BirthdayWarningDays days (7 by default), else 0.
        /// </summary>
        private const string Routines = @"
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE OR REPLACE FUNCTION dbo.TodayOpening(pSiteId INT) RETURNS TIMESTAMP
  LANGUAGE SQL AS $$ SELECT date_trunc('day', statement_timestamp()::timestamp) $$;
CREATE OR REPLACE FUNCTION BirthDayAlarm(pAccountId BIGINT, OUT pAlarmType INT)
  LANGUAGE plpgsql AS $$
DECLARE
  birthday DATE;
  warningDays INT;
  today DATE := statement_timestamp()::date;
BEGIN
  pAlarmType := 0;
  SELECT AC_HOLDER_BIRTH_DATE::date INTO birthday FROM ACCOUNTS WHERE AC_ACCOUNT_ID = pAccountId;
  IF birthday IS NULL THEN
    RETURN;
  END IF;
  SELECT COALESCE(MAX(GP_KEY_VALUE)::INT, 7) INTO warningDays FROM GENERAL_PARAMS
   WHERE GP_GROUP_KEY = 'Accounts' AND GP_SUBJECT_KEY = 'Player.BirthdayWarningDays';
  -- The last birthday on or before today; the next one is a year after it.
  birthday := (birthday + make_interval(years => EXTRACT(YEAR FROM age(today, birthday))::INT))::date;
  IF birthday <> today THEN
    birthday := (birthday + INTERVAL '1 year')::date;
  END IF;
  IF birthday = today THEN
    pAlarmType := 1;
  ELSIF birthday - today <= warningDays THEN
    pAlarmType := 2;
  END IF;
END $$;";
    }
}
