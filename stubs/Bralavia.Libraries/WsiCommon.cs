// Stand-in for the maker's WSI.Common library (not served by any registry): handpay types, the
// Currency amount, the resource texts, the card number conversion and the general parameters
// read from table GENERAL_PARAMS.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using Bralavia.Database;

namespace WSI.Common
{
    public enum HANDPAY_TYPE
    {
        CANCELLED_CREDITS = 0,
        JACKPOT = 1
    }

    /// <summary>
    /// An amount of money.
    /// </summary>
    public struct Currency
    {
        private readonly decimal _amount;

        public Currency(decimal amount)
        {
            _amount = amount;
        }

        public static implicit operator Currency(decimal amount) => new Currency(amount);

        public static implicit operator Currency(int amount) => new Currency(amount);

        public static implicit operator decimal(Currency currency) => currency._amount;

        public static Currency operator +(Currency left, Currency right) => new Currency(left._amount + right._amount);

        public override string ToString()
        {
            return (_amount < 0 ? "-$" : "$") + Math.Abs(_amount).ToString("N2", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The texts of the custom alarms, in English; {n} takes the n-th parameter the code fills.
    /// </summary>
    public static class Resource
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "STR_CUSTOM_ALARMS_MINUTE", "minutes" },
            { "STR_CUSTOM_ALARMS_HOUR", "hours" },
            { "STR_CUSTOM_ALARMS_DAY", "days" },
            { "STR_CUSTOM_ALARMS_PAYOUT", "Payout of {0}% in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_JACKPOT_COUNT", "{0} jackpots in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT", "Jackpots of {0} in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_JACKPOT_AMOUNT_COUNT", "{0} jackpots of {1} in the last {2} {3}" },
            { "STR_CUSTOM_ALARMS_CANCELED_CREDIT_COUNT", "{0} canceled credits in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT", "Canceled credits of {0} in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_CANCELED_CREDIT_AMOUNT_COUNT", "{0} canceled credits of {1} in the last {2} {3}" },
            { "STR_CUSTOM_ALARMS_COUNTERFEIT", "{0} counterfeit bills in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_PLAYED_COUNT", "{0} plays in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_PLAYED_AMOUNT", "Played {0} in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_PLAYED_AMOUNT_COUNT", "{0} plays of {1} in the last {2} {3}" },
            { "STR_CUSTOM_ALARMS_WON_COUNT", "{0} wins in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_WON_AMOUNT", "Won {0} in the last {1} {2}" },
            { "STR_CUSTOM_ALARMS_WON_AMOUNT_COUNT", "{0} wins of {1} in the last {2} {3}" },
            { "STR_CUSTOM_ALARMS_HIGHROLLER", "High roller{1}: average bet {0} and played {4} in the last {2} {3}{5}" },
            { "STR_CUSTOM_ALARMS_HIGHROLLER_COIN_IN", "High roller{1}: played {4} in the last {2} {3}{5}" },
            { "STR_CUSTOM_ALARMS_HIGHROLLER_BET_AVERAGE", "High roller{1}: average bet {0} in the last {2} {3}{5}" },
            { "STR_CUSTOM_ALARMS_HIGHROLLER_ANONYMOUS", "(anonymous)" }
        };

        /// <summary>
        /// The text of name, or name itself when there is none.
        /// </summary>
        public static string String(string name)
        {
            return Texts.TryGetValue(name, out var text) ? text : name;
        }

        public static string String(string name, params object[] list)
        {
            return string.Format(CultureInfo.InvariantCulture, String(name), list);
        }
    }

    public static class CardNumber
    {
        /// <summary>
        /// Plain stand-in for the card number conversion: track data made of digits reads as that
        /// external number; any other track data cannot be read and gives false and "".
        /// </summary>
        public static bool TrackDataToExternal(out string externalTrackData, string trackData, int cardType)
        {
            externalTrackData = string.Empty;
            var digits = (trackData ?? string.Empty).Trim();
            if (digits.Length == 0)
            {
                return false;
            }
            foreach (var character in digits)
            {
                if (character < '0' || character > '9')
                {
                    return false;
                }
            }
            externalTrackData = digits;
            return true;
        }
    }

    /// <summary>
    /// General parameters: the value of row (GP_GROUP_KEY, GP_SUBJECT_KEY) of table GENERAL_PARAMS,
    /// read on every call on the connection string WGDB holds; the default when the row is missing
    /// or its value does not read as the type asked.
    /// </summary>
    public static class GeneralParam
    {
        public static T Get<T>(string groupKey, string subjectKey, T defaultValue)
        {
            var value = Read(groupKey, subjectKey);
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type == typeof(bool))
                {
                    return (T)(object)ToBoolean(value);
                }
                return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                return defaultValue;
            }
        }

        public static bool GetBoolean(string groupKey, string subjectKey, bool defaultValue)
        {
            return Get(groupKey, subjectKey, defaultValue);
        }

        public static int GetInt32(string groupKey, string subjectKey, int defaultValue)
        {
            return Get(groupKey, subjectKey, defaultValue);
        }

        /// <summary>
        /// The value clamped between min and max.
        /// </summary>
        public static int GetInt32(string groupKey, string subjectKey, int defaultValue, int min, int max)
        {
            return Math.Min(max, Math.Max(min, GetInt32(groupKey, subjectKey, defaultValue)));
        }

        public static decimal GetDecimal(string groupKey, string subjectKey)
        {
            return GetDecimal(groupKey, subjectKey, 0m);
        }

        public static decimal GetDecimal(string groupKey, string subjectKey, decimal defaultValue)
        {
            return Get(groupKey, subjectKey, defaultValue);
        }

        public static string GetString(string groupKey, string subjectKey)
        {
            return Get(groupKey, subjectKey, string.Empty);
        }

        private static bool ToBoolean(string value)
        {
            value = value.Trim();
            return value == "1" || bool.Parse(value);
        }

        private static string? Read(string groupKey, string subjectKey)
        {
            using (var connection = new SqlConnection(WGDB.ConnectionString))
            using (var command = new SqlCommand("SELECT GP_KEY_VALUE FROM GENERAL_PARAMS WHERE GP_GROUP_KEY = @pGroupKey AND GP_SUBJECT_KEY = @pSubjectKey", connection))
            {
                command.Parameters.Add("@pGroupKey", System.Data.SqlDbType.NVarChar).Value = groupKey;
                command.Parameters.Add("@pSubjectKey", System.Data.SqlDbType.NVarChar).Value = subjectKey;
                connection.Open();
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? null : (string)value;
            }
        }
    }
}
