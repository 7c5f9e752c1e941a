/*
 * Typed access to alarm settings. It offers a generic read of the gaming-table alarm general
 * parameters, with or without a default, and one property per setting of each custom alarm type.
 * It also holds the regional currency code and the birthday warning days. Most alarm types have an
 * enabled flag, a period under study given as a unit and a value, and limits; the logical-operator
 * settings are plain integers.
 */
using System;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface IParametersServices
    {
        T GetGeneralParamAlarmsGamingTables<T>(string name, T defaultValue);

        T GetGeneralParamAlarmsGamingTables<T>(string name);

        bool AlarmsPayoutEnabled { get; }

        Int32 AlarmsPayoutPeriodUnderStudyUnit { get; }

        Int32 AlarmsPayoutPeriodUnderStudyValue { get; }

        Int32 AlarmsCounterfeitPeriodUnderStudyValue { get; }

        Decimal PlayerTrackingTerminalDefaultPayout { get; }

        /// <summary>
        /// Payouts are bounded by an upper and a lower decimal limit, next to a default terminal
        /// payout, rather than by a quantity and an amount.
        /// </summary>
        Decimal AlarmsPayoutLimitUpper { get; }

        Decimal AlarmsPayoutLimitLower { get; }

        bool AlarmsJackpotEnabled { get; }

        Int32 AlarmsJackpotPeriodUnderStudyUnit { get; }

        Int32 AlarmsJackpotPeriodUnderStudyValue { get; }

        Int32 AlarmsJackpotLimitQuantity { get; }

        Decimal AlarmsJackpotLimitAmount { get; }

        Int32 AlarmsJackpotLimitLogicalOperator { get; }

        bool AlarmsCanceledCreditEnabled { get; }

        Int32 AlarmsCanceledCreditPeriodUnderStudyUnit { get; }

        Int32 AlarmsCanceledCreditPeriodUnderStudyValue { get; }

        Int32 AlarmsCanceledCreditLimitQuantity { get; }

        Decimal AlarmsCanceledCreditLimitAmount { get; }

        Int32 AlarmsCanceledCreditLimitLogicalOperator { get; }

        bool AlarmsCounterfeitEnabled { get; }

        Int32 AlarmsCounterfeitPeriodUnderStudyUnit { get; }

        Int32 AlarmsCounterfeitLimitQuantity { get; }

        bool AlarmsPlayedEnabled { get; }

        /// <summary>
        /// Played and won share this period unit and value; the won settings have no period of
        /// their own.
        /// </summary>
        Int32 AlarmsPlayedWonPeriodUnderStudyUnit { get; }

        Int32 AlarmsPlayedWonPeriodUnderStudyValue { get; }

        Int32 AlarmsPlayedLimitQuantity { get; }

        /// <summary>
        /// The played and won amount limits are Int32, while the jackpot and canceled-credit amount
        /// limits are Decimal.
        /// </summary>
        Int32 AlarmsPlayedLimitAmount { get; }

        Int32 AlarmsPlayedLimitLogicalOperator { get; }

        bool AlarmsWonEnabled { get; }

        Int32 AlarmsWonLimitQuantity { get; }

        Int32 AlarmsWonLimitAmount { get; }

        Int32 AlarmsWonLimitLogicalOperator { get; }

        bool AlarmsHighRollerEnabled { get; }

        Int32 AlarmsHighRollerPeriodUnderStudyValue { get; }

        Decimal AlarmsHighRollerLimitBetAverage { get; }

        Decimal AlarmsHighRollerLimitCoinIn { get; }

        bool AlarmsHighRollerProcessAnonymous { get; }

        Int32 AlarmsHighRollerLevels { get; }

        string RegionalOptionsCurrencyIsoCode { get; }

        int AccountsPlayerBirthdayWarningDays { get; }
    }
}
