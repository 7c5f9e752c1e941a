/*
 * Reads alarm configuration through GeneralParam and exposes each setting as a typed property of
 * IParametersServices. Most settings live in group "Alarms" under keys of the form
 * "<Alarm>.<Setting>", such as "Jackpot.Limit.Amount". A few come from the "PlayerTracking",
 * "RegionalOptions" and "Accounts" groups, and gaming-table settings are fetched by name through a
 * generic accessor. Each alarm family follows one shape: an Enabled flag, a study period split
 * into Unit and Value, and limits, some of which have a logical operator.
 */
using System;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Constants.Legacy;
using WSI.Common;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
	public class ParametersServices: IParametersServices
    {
        /// <summary>
        /// Group key shared by the alarm settings below; gaming-table settings extend it to
        /// "Alarms.GamingTables".
        /// </summary>
        private const string GROUPKEYALARMS = "Alarms";

        #region AlarmsGamingTables [GroupKey: Alarms.GamingTables]

        /// <summary>
        /// Reads any gaming-table setting by name, typed by T. For example, T = int with name "X"
        /// and default 5 looks up key "X" in group "Alarms.GamingTables" and passes 5 as the
        /// fallback.
        /// </summary>
        public T GetGeneralParamAlarmsGamingTables<T>(string name, T defaultValue)
        {
            var groupKey = GROUPKEYALARMS + ".GamingTables";
            return GeneralParam.Get<T>(groupKey, name, defaultValue);
        }

        /// <summary>
        /// Passes default(T) as the fallback: 0 for numbers, false for bool, and null for string or
        /// any other reference type.
        /// </summary>
        public T GetGeneralParamAlarmsGamingTables<T>(string name)
        {
            return GetGeneralParamAlarmsGamingTables<T>(name, default(T));
        }

        #endregion

        #region AlarmsPayout [GroupKey: Alarms]

        /// <summary>
        /// Every property below calls GeneralParam on each get and keeps nothing in this instance
        /// between reads. The fallbacks passed are false, 0 or 0.0m unless stated otherwise.
        /// </summary>
        public bool AlarmsPayoutEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "Payout.Enabled", false);
            }
        }

        /// <summary>
        /// Besides the fallback 0, TimeUnits.Unknown and TimeUnits.Day are passed as the range for
        /// the unit value. Each PeriodUnderStudy.Unit property uses the same pair.
        /// </summary>
        public Int32 AlarmsPayoutPeriodUnderStudyUnit
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Payout.PeriodUnderStudy.Unit", 0, (int)TimeUnits.Unknown, (int)TimeUnits.Day);
            }
        }

        public Int32 AlarmsPayoutPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Payout.PeriodUnderStudy.Value", 0);
            }
        }

        /// <summary>
        /// Reads a Counterfeit key although it sits among the payout settings. The other
        /// counterfeit settings are in the AlarmsCounterfeit group, which has no Value property of
        /// its own.
        /// </summary>
        public Int32 AlarmsCounterfeitPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Counterfeit.PeriodUnderStudy.Value", 0);
            }
        }

        /// <summary>
        /// Reads group "PlayerTracking" instead of "Alarms" and passes no fallback, so a missing
        /// key gives whatever the two-argument GetDecimal returns.
        /// </summary>
        public Decimal PlayerTrackingTerminalDefaultPayout
        {
                get
                {
                    return GeneralParam.GetDecimal("PlayerTracking", "TerminalDefaultPayout");
                }

        }

        /// <summary>
        /// The upper and lower payout limits both fall back to 0.0m, so when neither is set they
        /// are equal.
        /// </summary>
        public Decimal AlarmsPayoutLimitUpper
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "Payout.Limit.Upper", 0.0m);
            }
        }

        public Decimal AlarmsPayoutLimitLower
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "Payout.Limit.Lower", 0.0m);
            }
        }

        #endregion

        #region AlarmsJackpot [GroupKey: Alarms]

        public bool AlarmsJackpotEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "Jackpot.Enabled", false);
            }
        }

        public Int32 AlarmsJackpotPeriodUnderStudyUnit
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Jackpot.PeriodUnderStudy.Unit", 0, (int)TimeUnits.Unknown, (int)TimeUnits.Day);
            }
        }

        public Int32 AlarmsJackpotPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Jackpot.PeriodUnderStudy.Value", 0);
            }
        }

        public Int32 AlarmsJackpotLimitQuantity
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Jackpot.Limit.Quantity", 0);
            }
        }

        public Decimal AlarmsJackpotLimitAmount
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "Jackpot.Limit.Amount", 0.0m);
            }
        }

        /// <summary>
        /// ParamLogicalOperator.And and ParamLogicalOperator.Or are passed as the range, and the
        /// fallback is the literal 0. The canceled-credit, played and won operators are read the
        /// same way.
        /// </summary>
        public Int32 AlarmsJackpotLimitLogicalOperator
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Jackpot.Limit.LogicalOperator", 0, (int)ParamLogicalOperator.And, (int)ParamLogicalOperator.Or);
            }
        }

        #endregion

        #region AlarmsCanceledCredit [GroupKey: Alarms]

        /// <summary>
        /// The canceled-credit settings have the same six entries as the jackpot group (enabled,
        /// unit, value, quantity, amount, operator) under the "CanceledCredit." key prefix.
        /// </summary>
        public bool AlarmsCanceledCreditEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "CanceledCredit.Enabled", false);
            }
        }

        public Int32 AlarmsCanceledCreditPeriodUnderStudyUnit
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "CanceledCredit.PeriodUnderStudy.Unit", 0, (int)TimeUnits.Unknown, (int)TimeUnits.Day);
            }
        }

        public Int32 AlarmsCanceledCreditPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "CanceledCredit.PeriodUnderStudy.Value", 0);
            }
        }

        public Int32 AlarmsCanceledCreditLimitQuantity
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "CanceledCredit.Limit.Quantity", 0);
            }
        }

        public Decimal AlarmsCanceledCreditLimitAmount
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "CanceledCredit.Limit.Amount", 0.0m);
            }
        }

        public Int32 AlarmsCanceledCreditLimitLogicalOperator
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "CanceledCredit.Limit.LogicalOperator", 0, (int)ParamLogicalOperator.And, (int)ParamLogicalOperator.Or);
            }
        }

        #endregion

        #region AlarmsCounterfeit [GroupKey: Alarms]

        public bool AlarmsCounterfeitEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "Counterfeit.Enabled", false);
            }
        }

        public Int32 AlarmsCounterfeitPeriodUnderStudyUnit
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Counterfeit.PeriodUnderStudy.Unit", 0, (int)TimeUnits.Unknown, (int)TimeUnits.Day);
            }
        }

        /// <summary>
        /// Counterfeit has a quantity limit but no amount limit or logical operator.
        /// </summary>
        public Int32 AlarmsCounterfeitLimitQuantity
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Counterfeit.Limit.Quantity", 0);
            }
        }

        #endregion

        #region AlarmsPlayedWon [GroupKey: Alarms]

        public bool AlarmsPlayedEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "Played.Enabled", false);
            }
        }

        /// <summary>
        /// Played and won alarms share one study period read from the "PlayedWon." keys; only their
        /// enabled flags and limits are separate.
        /// </summary>
        public Int32 AlarmsPlayedWonPeriodUnderStudyUnit
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "PlayedWon.PeriodUnderStudy.Unit", 0, (int)TimeUnits.Unknown, (int)TimeUnits.Day);
            }
        }

        public Int32 AlarmsPlayedWonPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "PlayedWon.PeriodUnderStudy.Value", 0);
            }
        }

        public Int32 AlarmsPlayedLimitQuantity
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Played.Limit.Quantity", 0);
            }
        }

        /// <summary>
        /// Read as Int32, unlike the Decimal amount limits of the jackpot and canceled-credit
        /// groups; Won.Limit.Amount is read the same way.
        /// </summary>
        public Int32 AlarmsPlayedLimitAmount
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Played.Limit.Amount", 0);
            }
        }

        public Int32 AlarmsPlayedLimitLogicalOperator
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Played.Limit.LogicalOperator", 0, (int)ParamLogicalOperator.And, (int)ParamLogicalOperator.Or);
            }
        }

        public bool AlarmsWonEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "Won.Enabled", false);
            }
        }

        public Int32 AlarmsWonLimitQuantity
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Won.Limit.Quantity", 0);
            }
        }

        public Int32 AlarmsWonLimitAmount
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Won.Limit.Amount", 0);
            }
        }

        public Int32 AlarmsWonLimitLogicalOperator
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "Won.Limit.LogicalOperator", 0, (int)ParamLogicalOperator.And, (int)ParamLogicalOperator.Or);
            }
        }

        #endregion

        #region AlarmsHighRoller [GroupKey: Alarms]

        public bool AlarmsHighRollerEnabled
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "HighRoller.Enabled", false);
            }
        }

        /// <summary>
        /// The high-roller group reads a period value but no period unit key.
        /// </summary>
        public Int32 AlarmsHighRollerPeriodUnderStudyValue
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "HighRoller.PeriodUnderStudy.Value", 0);
            }
        }

        /// <summary>
        /// The bet-average and coin-in limits are decimals that fall back to 0.0m.
        /// </summary>
        public Decimal AlarmsHighRollerLimitBetAverage
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "HighRoller.Limit.BetAverage", 0.0m);
            }
        }

        public Decimal AlarmsHighRollerLimitCoinIn
        {
            get
            {
                return GeneralParam.GetDecimal(GROUPKEYALARMS, "HighRoller.Limit.CoinIn", 0.0m);
            }
        }

        /// <summary>
        /// When false, anonymous players (no identified account) are left out of the high-roller
        /// alarm; the default is false.
        /// </summary>
        public bool AlarmsHighRollerProcessAnonymous
        {
            get
            {
                return GeneralParam.GetBoolean(GROUPKEYALARMS, "HighRoller.ProcessAnonymous", false);
            }
        }

        public Int32 AlarmsHighRollerLevels
        {
            get
            {
                return GeneralParam.GetInt32(GROUPKEYALARMS, "HighRoller.Levels", 0);
            }
        }

        #endregion

        #region RegionalOptions [GroupKey: RegionalOptions]

        /// <summary>
        /// Reads group "RegionalOptions" with no fallback argument.
        /// </summary>
        public string RegionalOptionsCurrencyIsoCode
        {
            get
            {
                return GeneralParam.GetString("RegionalOptions", "CurrencyISOCode");
            }
        }

        #endregion

        #region AccountsPlayer [GroupKey: Accounts/Player]

        /// <summary>
        /// Falls back to 7 days, the only non-zero fallback among these properties.
        /// </summary>
        public int AccountsPlayerBirthdayWarningDays
        {
            get { return GeneralParam.GetInt32("Accounts", "Player.BirthdayWarningDays", 7); }
        }

        #endregion
    }
}
