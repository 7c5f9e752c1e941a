// Stand-in for the maker's Bralavia.Constants.Legacy library (not served by any registry): the
// constants the alarms module names, with values chosen here.
namespace Bralavia.Constants.Legacy
{
    /// <summary>
    /// Period units; ParametersServices clamps a unit setting between Unknown and Day.
    /// </summary>
    public enum TimeUnits
    {
        Unknown = 0,
        Minute = 1,
        Hour = 2,
        Day = 3
    }

    /// <summary>
    /// Bounds of a logical operator setting; the business logic switches on 0, 1 and 2.
    /// </summary>
    public enum ParamLogicalOperator
    {
        And = 0,
        Or = 2
    }

    public enum CustomAlarmsTypes
    {
        PAYOUT = 1,
        JACKPOT = 2,
        CANCELED_CREDIT = 3,
        COUNTERFEIT = 4,
        PLAYED = 5,
        WON = 6,
        HIGHROLLER = 7,
        HIGHROLLER_ANONYMOUS = 8
    }

    public enum ResolutionUnity
    {
        MINUTE = TimeUnits.Minute
    }

    public enum AlarmSourceCode
    {
        Custom = 100
    }

    public enum AlarmSeverity
    {
        Warning = 2
    }

    public enum AlarmCode
    {
        NotSet = 0,
        CounterfeitBillInserted = 65580,
        PayoutBelowLimitAnySrorigen = 2097161,
        JackpotOverLimitAnySrorigen = 2097162,
        CanceledCreditOverLimitAnySrorigen = 2097163,
        PlayedOverLimitAnySrorigen = 2097164,
        WonOverLimitAnySrorigen = 2097165,
        HighRollerPlayerInMachine = 2097168,
        HighRollerAnonymousPlayerInMachine = 2097169
    }

    [System.Flags]
    public enum TerminalStatusFlags
    {
        FLAG_CUSTOM_PAYOUT = 0x01,
        FLAG_CUSTOM_JACKPOT = 0x02,
        FLAG_CUSTOM_CANCELED_CREDIT = 0x04,
        FLAG_CUSTOM_COUNTERFEIT = 0x08,
        FLAG_CUSTOM_PLAYED = 0x10,
        FLAG_CUSTOM_WON = 0x20,
        FLAG_CUSTOM_HIGH_ROLLER = 0x40,
        FLAG_CUSTOM_HIGH_ROLLER_ANONYMOUS = 0x80
    }
}
