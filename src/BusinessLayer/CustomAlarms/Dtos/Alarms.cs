/*
 * Declares data carriers that each hold the values for one kind of alarm, one class per kind, with
 * no behavior of their own beyond what ObjectBase supplies. Each class passes itself as
 * ObjectBase's type argument, so any members ObjectBase defines on its type parameter act on that
 * exact class. Most carriers share TerminalName, ProviderId, AlarmMessage, AlarmMessageParam and a
 * CreateAlarm switch, and add their own counts and amounts beside them.
 */
using System;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos
{
    /// <summary>
    /// General carrier whose kind is set at runtime through AlarmType rather than fixed by the
    /// class.
    /// </summary>
    public class AlarmDto : ObjectBase<AlarmDto>
    {
        public CustomAlarmsTypes AlarmType { get; set; }
        public int TerminalId { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Flags and NewFlagStatus are independent properties; nothing in this class links or
        /// validates them.
        /// </summary>
        public int Flags { get; set; }
        public bool NewFlagStatus { get; set; }
        public string? ProviderId { get; set; }
        public string? TerminalName { get; set; }
        public string? AlarmMessage { get; set; }
        /// <summary>
        /// Held apart from AlarmMessage and null until set; no length or format check ties the two
        /// together.
        /// </summary>
        public string[]? AlarmMessageParam { get; set; }
        /// <summary>
        /// Nullable here, unlike CustomerPlayerDto.AccountId, so an alarm without an account can be
        /// represented.
        /// </summary>
        public long? AccountId { get; set; }
        /// <summary>
        /// Phrased negatively, unlike CreateAlarm on the other carriers; both default to false when
        /// left unset.
        /// </summary>
        public bool DisableAlarmCreation {  get; set; }  
    }

    /// <summary>
    /// QuantityLimit travels beside CanceledCreditQuantity; no comparison between them happens
    /// here.
    /// </summary>
    public class CanceledCreditDto : ObjectBase<CanceledCreditDto>
    {
        public int CanceledCreditFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public decimal CanceledCreditAmount { get; set; }
        public int CanceledCreditQuantity { get; set; }
        public int QuantityLimit { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        /// <summary>
        /// A bool defaults to false, so an instance built without setting this has CreateAlarm
        /// false.
        /// </summary>
        public bool CreateAlarm { get; set; }
    }

    /// <summary>
    /// Carries a bill count and flags but, unlike the jackpot, played and won carriers, no money
    /// amount.
    /// </summary>
    public class CounterFeitDto : ObjectBase<CounterFeitDto>
    {
        public int BillFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public int BillQuantity { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }

    /// <summary>
    /// Player and play-session data rather than an alarm: it has no AlarmMessage or CreateAlarm,
    /// and CustomAlarmDto holds a sequence of these.
    /// </summary>
    public class CustomerPlayerDto : ObjectBase<CustomerPlayerDto>
    {
        public int UserType { get; set; }
        public int HolderLevel { get; set; }
        public int PlayedWonFlags { get; set; }
        public int TerminalId { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public long AccountId { get; set; }
        /// <summary>
        /// A DateTime left unset holds DateTime.MinValue.
        /// </summary>
        public DateTime PsStarted { get; set; }
        public string? ProviderName { get; set; }
        public decimal AverageBet { get; set; }
        public decimal PlayedAmount { get; set; }
        public string? TrackData { get; set; }
        public long PsPlaySessionId { get; set; }
    }

    /// <summary>
    /// Combines player data such as account, track data and bet average with alarm fields, and
    /// carries its own AlarmType like AlarmDto and WonAlarmDto.
    /// </summary>
    public class HighrollerAlarmDto : ObjectBase<HighrollerAlarmDto>
    {
        public string? ProviderId { get; set; }
        public string? ProviderName { get; set; }
        public int TerminalId { get; set; }
        public string? TerminalName { get; set; }        
        public long? AccountId { get; set; }
        public DateTime PlaySessionStartDate { get; set; }
        public decimal BetAverage { get; set; }
        public string? TrackData { get; set; }
        /// <summary>
        /// Set separately from PlaySessionStartDate; nothing here checks their order.
        /// </summary>
        public DateTime DateLimit { get; set; }
        public int PlayedWonFlags { get; set; }        
        public bool NewFlagsStatus { get; set; }
        public CustomAlarmsTypes AlarmType { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }

    public class JackpotAlarmDto : ObjectBase<JackpotAlarmDto>
    {
        public int JackpotFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public decimal JackpotAmount { get; set; }
        public int JackpotQuantity { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }

    /// <summary>
    /// The four payout figures are stored side by side; PayoutCalculated is not derived from the
    /// others in this class.
    /// </summary>
    public class PayoutAlarmDto : ObjectBase<PayoutAlarmDto>
    {
        public int BillFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public decimal PayoutTheorical { get; set; }
        public decimal PayoutPlayed { get; set; }
        public decimal PayoutWon { get; set; }
        public decimal PayoutCalculated { get; set; }
        public int TerminalId { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }

    public class PlayedAlarmDto : ObjectBase<PlayedAlarmDto>
    {
        public int PlayedFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public decimal PlayedAmount { get; set; }
        public int PlayedQuantity { get; set; }
        public int TerminalId { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }

    /// <summary>
    /// Same shape as PlayedAlarmDto, plus an AlarmType.
    /// </summary>
    public class WonAlarmDto : ObjectBase<WonAlarmDto>
    {
        public CustomAlarmsTypes AlarmType { get; set; }
        public int WonFlags { get; set; }
        public string? TerminalName { get; set; }
        public string? ProviderId { get; set; }
        public decimal WonAmount { get; set; }
        public int WonQuantity { get; set; }
        public int TerminalId { get; set; }
        public string? AlarmMessage { get; set; }
        public string[]? AlarmMessageParam { get; set; }
        public bool CreateAlarm { get; set; }
    }
}
