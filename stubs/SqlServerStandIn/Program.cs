// SQL Server stand-in, started by hand: listens on 127.0.0.1 and runs the statements on PostgreSQL.
// Settings (environment): STANDIN_PORT (default 14330), STANDIN_POSTGRES (the Npgsql connection
// string, default Host=127.0.0.1;Username=postgres;Password=postgres;Database=postgres) and
// STANDIN_SCHEMA (the T-SQL schema script, default Schema.sql beside the program).
using System;
using System.IO;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public const string DefaultPostgres = "Host=127.0.0.1;Username=postgres;Password=postgres;Database=postgres";

        public static void Main()
        {
            var port = int.Parse(Environment.GetEnvironmentVariable("STANDIN_PORT") ?? "14330");
            var postgres = Environment.GetEnvironmentVariable("STANDIN_POSTGRES") ?? DefaultPostgres;
            var schema = Environment.GetEnvironmentVariable("STANDIN_SCHEMA") ?? Path.Combine(AppContext.BaseDirectory, "Schema.sql");
            using (var server = new TdsServer(port, postgres))
            {
                server.Start(schema);
                Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
