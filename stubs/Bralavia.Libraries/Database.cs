// Stand-in for the maker's Bralavia.Database library (not served by any registry): the database
// connection string the host sets at its start, the database clock and the site's modes.
// IsCashlessMode reads GENERAL_PARAMS (Site, CashlessMode) and IsMico2Mode (Site, Mico2Mode),
// each "1" or "true" for on.
using System;
using System.Data.SqlClient;
using WSI.Common;

namespace Bralavia.Database
{
    public static class WGDB
    {
        /// <summary>
        /// Set once by the host at its start.
        /// </summary>
        public static string ConnectionString { get; set; } = string.Empty;

        /// <summary>
        /// The database server's clock.
        /// </summary>
        public static DateTime Now
        {
            get { return (DateTime)Scalar("SELECT GETDATE()"); }
        }

        internal static object Scalar(string commandText)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(commandText, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }
    }

    public static class Misc_Database
    {
        public static bool IsCashlessMode()
        {
            return GeneralParam.GetBoolean("Site", "CashlessMode", false);
        }

        public static bool IsMico2Mode()
        {
            return GeneralParam.GetBoolean("Site", "Mico2Mode", false);
        }

        /// <summary>
        /// Start of the current gaming day, from the database function dbo.TodayOpening.
        /// </summary>
        public static DateTime TodayOpening()
        {
            return (DateTime)WGDB.Scalar("SELECT dbo.TodayOpening(0)");
        }

        public static string ConcatProviderAndTerminal(string provider, string terminal)
        {
            return provider + " - " + terminal;
        }
    }
}
