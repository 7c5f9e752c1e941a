/*
 * Exercises CustomAlarmsBusinessLogic.ConditionalRegister for each custom alarm type. Each test
 * configures the Host with (group, key, value) settings, seeds terminal, meter, handpay,
 * play-session or alarm rows with parameterized SQL, and runs one check through Run. It then
 * inspects what the host's Register, Notify and SetFlags callbacks collected in Alarms,
 * Notifications and Flags. Jobs shows one alarm of each type, Rules pins how limits, windows,
 * operators and repeats decide, and Mistakes covers null input, switched-off types and failed
 * registration.
 */
using System;
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Dtos;
using Bralavia.Alarms.Application.Controllers;
using Bralavia.Constants.Legacy;
using WSI.Common;
using Xunit;

namespace Bralavia.Alarms.Tests
{
    public class CustomAlarmsTests
    {
        private const int TerminalId = 7;
        private const string Group = "Alarms";

        /// <summary>
        /// Builds the DTO for terminal 7 and runs one check. Players left out reach the DTO as
        /// null, and without isLevelAllowed every holder level is accepted.
        /// </summary>
        private static bool Run(Host host, CustomAlarmsTypes type, IEnumerable<CustomerPlayerDto>? players = null, Func<int, int, bool>? isLevelAllowed = null)
        {
            var customAlarmDto = new CustomAlarmDto { TerminalId = TerminalId, AlarmType = type, CustomerPlayerDto = players! };
            return new CustomAlarmsController(host).CustomAlarmsBusinessLogic.ConditionalRegister(
                customAlarmDto, host.Register, host.Notify, isLevelAllowed ?? ((level, limit) => true), host.SetFlags, host.Transaction);
        }

        /// <summary>
        /// Writes two increments at one instant: meter code 0 gets played and meter code 1 gets
        /// won. The default of 20 minutes ago lies inside both a 30-minute and an 8-hour window.
        /// </summary>
        private static void Meters(Host host, long played, long won, int terminalId = TerminalId, int minutesAgo = 20)
        {
            host.Sql("INSERT INTO TERMINAL_SAS_METERS_HISTORY (TSMH_TERMINAL_ID, TSMH_METER_CODE, TSMH_TYPE, TSMH_DATETIME, TSMH_METER_INCREMENT) VALUES (@p0, 0, 1, @p1, @p2), (@p0, 1, 1, @p1, @p3)",
                terminalId, DateTime.Now.AddMinutes(-minutesAgo), played, won);
        }

        /// <summary>
        /// Splits amount evenly over quantity rows spaced a minute apart, starting 10 minutes back,
        /// so the rows still total amount. For example, 2 jackpots of 600 become two rows of 300,
        /// at 10 and 11 minutes ago.
        /// </summary>
        private static void Handpays(Host host, HANDPAY_TYPE type, int quantity, decimal amount)
        {
            for (var index = 0; index < quantity; index++)
            {
                host.Sql("INSERT INTO HANDPAYS (HP_TERMINAL_ID, HP_TYPE, HP_DATETIME, HP_AMOUNT) VALUES (@p0, @p1, @p2, @p3)",
                    TerminalId, (int)type, DateTime.Now.AddMinutes(-10 - index), amount / quantity);
            }
        }

        /// <summary>
        /// Writes one row whose played and won columns both take amount and count, so the same
        /// session feeds both PLAYED and WON checks.
        /// </summary>
        private static void PlaySession(Host host, int count, decimal amount, DateTime finished)
        {
            host.Sql("INSERT INTO PLAY_SESSIONS (PS_TERMINAL_ID, PS_FINISHED, PS_PLAYED_AMOUNT, PS_PLAYED_COUNT, PS_WON_AMOUNT, PS_WON_COUNT) VALUES (@p0, @p1, @p2, @p3, @p2, @p3)",
                TerminalId, finished, amount, count);
        }

        /// <summary>
        /// The defaults make a registered player (user type 1) at level 2, with an average bet of
        /// 80 and 500 played, whose session began 40 minutes ago.
        /// </summary>
        private static CustomerPlayerDto Player(long accountId, int userType = 1, decimal averageBet = 80, decimal played = 500, int level = 2)
        {
            return new CustomerPlayerDto
            {
                AccountId = accountId, UserType = userType, AverageBet = averageBet, PlayedAmount = played, HolderLevel = level,
                TerminalId = TerminalId, TerminalName = "T7", ProviderId = "PROV", PsStarted = DateTime.Now.AddMinutes(-40)
            };
        }

        #region Jobs

        [Fact]
        public void PayoutOutsideTheBandRegistersOnce()
        {
            // A counterfeit period of 8 is also set. The expected text still says 30 minutes,
            // which shows that payout reads only its own period.
            using var host = new Host((Group, "Payout.Enabled", 1), (Group, "Payout.PeriodUnderStudy.Unit", 1), (Group, "Payout.PeriodUnderStudy.Value", 30),
                (Group, "Counterfeit.PeriodUnderStudy.Value", 8), (Group, "Payout.Limit.Upper", 2), (Group, "Payout.Limit.Lower", 2), ("PlayerTracking", "TerminalDefaultPayout", 90));
            host.Terminal(TerminalId);
            // Inside the 30-minute window, 98000 won of 100000 played is 98%, above the band of 88
            // to 92 around the default payout of 90. If the row from 180 minutes back were
            // counted, the payout would drop to 74%.
            Meters(host, 100000, 98000);
            Meters(host, 100000, 50000, minutesAgo: 180);

            Assert.True(Run(host, CustomAlarmsTypes.PAYOUT));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.PayoutBelowLimitAnySrorigen, alarm.Code);
            Assert.Equal(TerminalId, alarm.TerminalId);
            Assert.Equal("PROV - T7", alarm.SourceName);
            Assert.Equal("Payout of 98.00% in the last 30 minutes", alarm.Text);
            // Exactly one flag write is expected, carrying the payout flag for terminal 7.
            Assert.Equal((CustomAlarmsTypes.PAYOUT, TerminalId, (int)TerminalStatusFlags.FLAG_CUSTOM_PAYOUT), Assert.Single(host.Flags));
        }

        [Fact]
        public void JackpotAmountOverTheLimitRegisters()
        {
            using var host = new Host((Group, "Jackpot.Enabled", 1), (Group, "Jackpot.PeriodUnderStudy.Unit", 2), (Group, "Jackpot.PeriodUnderStudy.Value", 4),
                (Group, "Jackpot.Limit.Amount", 500), (Group, "Jackpot.Limit.Quantity", 3), (Group, "Jackpot.Limit.LogicalOperator", 0));
            host.Terminal(TerminalId, jackpotFlags: (int)TerminalStatusFlags.FLAG_CUSTOM_CANCELED_CREDIT);
            // The two jackpots total 600, over the amount limit of 500 but under the quantity
            // limit of 3, and operator 0 lets the amount alone decide. The 5000 canceled-credit
            // handpay stays out of the total, as the text shows.
            Handpays(host, HANDPAY_TYPE.JACKPOT, 2, 600);
            Handpays(host, HANDPAY_TYPE.CANCELLED_CREDITS, 1, 5000);

            Assert.True(Run(host, CustomAlarmsTypes.JACKPOT));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.JackpotOverLimitAnySrorigen, alarm.Code);
            Assert.Equal("Jackpots of $600.00 in the last 4 hours", alarm.Text);
            // The terminal starts with the canceled-credit flag in its jackpot flags, so the
            // single write is checked as a whole bitmask.
            Assert.Equal(0x06, Assert.Single(host.Flags).Bitmask);
        }

        [Fact]
        public void CanceledCreditAmountOverTheLimitRegisters()
        {
            using var host = new Host((Group, "CanceledCredit.Enabled", 1), (Group, "CanceledCredit.PeriodUnderStudy.Unit", 1), (Group, "CanceledCredit.PeriodUnderStudy.Value", 30),
                (Group, "CanceledCredit.Limit.Amount", 100), (Group, "CanceledCredit.Limit.Quantity", 3), (Group, "CanceledCredit.Limit.LogicalOperator", 0));
            host.Terminal(TerminalId);
            // One canceled-credit handpay of 250 passes the limit of 100. The 9000 jackpot is left
            // out, so the text shows $250.00.
            Handpays(host, HANDPAY_TYPE.CANCELLED_CREDITS, 1, 250);
            Handpays(host, HANDPAY_TYPE.JACKPOT, 1, 9000);

            Assert.True(Run(host, CustomAlarmsTypes.CANCELED_CREDIT));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.CanceledCreditOverLimitAnySrorigen, alarm.Code);
            Assert.Equal("Canceled credits of $250.00 in the last 30 minutes", alarm.Text);
            Assert.Equal((CustomAlarmsTypes.CANCELED_CREDIT, TerminalId, (int)TerminalStatusFlags.FLAG_CUSTOM_CANCELED_CREDIT), Assert.Single(host.Flags));
        }

        [Fact]
        public void CounterfeitBillsReachingTheLimitRegister()
        {
            using var host = new Host((Group, "Counterfeit.Enabled", 1), (Group, "Counterfeit.PeriodUnderStudy.Unit", 2), (Group, "Counterfeit.PeriodUnderStudy.Value", 8),
                (Group, "Counterfeit.Limit.Quantity", 2));
            host.Terminal(TerminalId);
            // Counterfeit bills are counted from earlier ALARMS rows on terminal 7 with code
            // 65580. Rows 5 and 60 minutes old fall inside the 8-hour window and the one 540
            // minutes old does not, so the count of 2 reaches the limit of 2.
            foreach (var minutesAgo in new[] { 5, 60, 60 * 9 })
            {
                host.Sql("INSERT INTO ALARMS (AL_SOURCE_CODE, AL_SOURCE_ID, AL_ALARM_CODE, AL_SEVERITY, AL_REPORTED, AL_DATETIME) VALUES (5, @p0, 65580, 1, @p1, @p1)",
                    TerminalId, DateTime.Now.AddMinutes(-minutesAgo));
            }

            Assert.True(Run(host, CustomAlarmsTypes.COUNTERFEIT));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.CounterfeitBillInserted, alarm.Code);
            Assert.Equal("2 counterfeit bills in the last 8 hours", alarm.Text);
            Assert.Equal((CustomAlarmsTypes.COUNTERFEIT, TerminalId, (int)TerminalStatusFlags.FLAG_CUSTOM_COUNTERFEIT), Assert.Single(host.Flags));
        }

        [Fact]
        public void PlayedAmountOverTheLimitRegisters()
        {
            using var host = new Host((Group, "Played.Enabled", 1), (Group, "PlayedWon.PeriodUnderStudy.Unit", 2), (Group, "PlayedWon.PeriodUnderStudy.Value", 3),
                (Group, "Played.Limit.Amount", 1000), (Group, "Played.Limit.Quantity", 100), (Group, "Played.Limit.LogicalOperator", 0));
            host.Terminal(TerminalId);
            // Sessions 10 minutes and 2 hours old sum to 1500 played, over the limit of 1000,
            // while their 50 plays stay under 100. The 5000 session 4 hours back lies outside the
            // 3-hour window.
            PlaySession(host, 30, 900, DateTime.Now.AddMinutes(-10));
            PlaySession(host, 20, 600, DateTime.Now.AddHours(-2));
            PlaySession(host, 20, 5000, DateTime.Now.AddHours(-4));

            Assert.True(Run(host, CustomAlarmsTypes.PLAYED));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.PlayedOverLimitAnySrorigen, alarm.Code);
            Assert.Equal("Played $1,500.00 in the last 3 hours", alarm.Text);
            Assert.Equal((CustomAlarmsTypes.PLAYED, TerminalId, (int)TerminalStatusFlags.FLAG_CUSTOM_PLAYED), Assert.Single(host.Flags));
        }

        [Fact]
        public void WonAmountOverTheLimitRegistersWithThePlayedWonPeriod()
        {
            // Won reads the shared PlayedWon period of 3 hours. A HighRoller period of 45 is set
            // as well, and the expected text shows it is not used.
            using var host = new Host((Group, "Won.Enabled", 1), (Group, "PlayedWon.PeriodUnderStudy.Unit", 2), (Group, "PlayedWon.PeriodUnderStudy.Value", 3),
                (Group, "HighRoller.PeriodUnderStudy.Value", 45), (Group, "Won.Limit.Amount", 800), (Group, "Won.Limit.Quantity", 100), (Group, "Won.Limit.LogicalOperator", 0));
            host.Terminal(TerminalId, playedWonFlags: (int)TerminalStatusFlags.FLAG_CUSTOM_PLAYED);
            PlaySession(host, 4, 900, DateTime.Now.AddMinutes(-10));

            Assert.True(Run(host, CustomAlarmsTypes.WON));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.WonOverLimitAnySrorigen, alarm.Code);
            Assert.Equal("Won $900.00 in the last 3 hours", alarm.Text);
            // The terminal already carries the played flag in its played-won flags, so the single
            // write is checked as a whole bitmask.
            Assert.Equal(0x30, Assert.Single(host.Flags).Bitmask);
        }

        [Fact]
        public void HighRollerRegistersNotifiesAndFlags()
        {
            using var host = new Host((Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30), (Group, "HighRoller.Limit.BetAverage", 50));

            // Only 1001, averaging 80 against a limit of 50, qualifies; 1002 at 20 does not. The
            // alarm, the notification and the flag each happen exactly once.
            Assert.True(Run(host, CustomAlarmsTypes.HIGHROLLER, new[] { Player(1001), Player(1002, averageBet: 20) }));

            var alarm = Assert.Single(host.Alarms);
            Assert.Equal((long)AlarmCode.HighRollerPlayerInMachine, alarm.Code);
            Assert.Equal(1001L, alarm.AccountId);
            Assert.Equal("High roller: average bet $80.00 in the last 30 minutes", alarm.Text);
            Assert.Equal((AlarmCode.HighRollerPlayerInMachine, TerminalId, 1001L), Assert.Single(host.Notifications));
            Assert.Equal((CustomAlarmsTypes.HIGHROLLER, TerminalId, (int)TerminalStatusFlags.FLAG_CUSTOM_HIGH_ROLLER), Assert.Single(host.Flags));
        }

        #endregion

        #region Rules

        /// <summary>
        /// Each case is type, operator, quantity, amount and the expected message suffix, with null
        /// meaning no alarm. For example, operator 1 with one event of 1500 passes the amount but
        /// not the count of 3, so nothing registers.
        /// </summary>
        public static IEnumerable<object?[]> LogicalOperatorCases()
        {
            foreach (var type in new[] { CustomAlarmsTypes.JACKPOT, CustomAlarmsTypes.CANCELED_CREDIT, CustomAlarmsTypes.PLAYED, CustomAlarmsTypes.WON })
            {
                // Limits: 3 events, 1000 in amount. 0: the amount alone decides once it has a limit;
                // 1: both must pass; 2: either passes, and the message names what passed.
                yield return new object?[] { type, 0, 5, 10m, null };
                yield return new object?[] { type, 1, 1, 1500m, null };
                yield return new object?[] { type, 1, 5, 1500m, "AMOUNT_COUNT" };
                yield return new object?[] { type, 2, 5, 10m, "COUNT" };
                yield return new object?[] { type, 2, 1, 1500m, "AMOUNT" };
                yield return new object?[] { type, 2, 5, 1500m, "AMOUNT_COUNT" };
            }
        }

        [Theory]
        [MemberData(nameof(LogicalOperatorCases))]
        public void LogicalOperatorCombinesCountAndAmount(CustomAlarmsTypes type, int logicalOperator, int quantity, decimal amount, string? message)
        {
            // Maps the type to its setting prefix. PLAYED and WON share the PlayedWon period
            // settings.
            var name = type == CustomAlarmsTypes.JACKPOT ? "Jackpot" : type == CustomAlarmsTypes.CANCELED_CREDIT ? "CanceledCredit" : type == CustomAlarmsTypes.PLAYED ? "Played" : "Won";
            var period = type == CustomAlarmsTypes.PLAYED || type == CustomAlarmsTypes.WON ? "PlayedWon" : name;
            using var host = new Host((Group, name + ".Enabled", 1), (Group, period + ".PeriodUnderStudy.Unit", 2), (Group, period + ".PeriodUnderStudy.Value", 2),
                (Group, name + ".Limit.Quantity", 3), (Group, name + ".Limit.Amount", 1000), (Group, name + ".Limit.LogicalOperator", logicalOperator));
            host.Terminal(TerminalId);
            // Handpays land 10 to 14 minutes back and sessions 5 minutes back, all inside the
            // 2-hour window.
            if (type == CustomAlarmsTypes.JACKPOT || type == CustomAlarmsTypes.CANCELED_CREDIT)
            {
                Handpays(host, type == CustomAlarmsTypes.JACKPOT ? HANDPAY_TYPE.JACKPOT : HANDPAY_TYPE.CANCELLED_CREDITS, quantity, amount);
            }
            else
            {
                PlaySession(host, quantity, amount, DateTime.Now.AddMinutes(-5));
            }

            Assert.Equal(message != null, Run(host, type));

            // The expected text comes from the same resource key, filled with the count, the
            // amount, the period value and the unit. This pins which key and arguments are chosen,
            // not the wording.
            var key = "STR_CUSTOM_ALARMS_" + type + "_" + message;
            var expected = message == "COUNT" ? Resource.String(key, quantity, 2, "hours")
                : message == "AMOUNT" ? Resource.String(key, ((Currency)amount).ToString(), 2, "hours")
                : Resource.String(key, quantity, ((Currency)amount).ToString(), 2, "hours");
            Assert.Equal(message == null ? new string[0] : new[] { expected }, host.Alarms.ConvertAll(alarm => alarm.Text));
        }

        [Theory]
        [InlineData(100000, 91000, null, false)]
        [InlineData(100000, 85000, null, true)]
        [InlineData(100000, 96000, 95.0, false)]
        [InlineData(0, 5000, null, false)]
        public void PayoutAlarmsOutsideTheTheoreticalBandOnly(long played, long won, double? theoreticalPayout, bool alarm)
        {
            // With the default theoretical payout of 90 and limits of 2, the band is 88 to 92, so
            // 91% stays quiet and 85% alarms. A terminal payout of 95 moves the band to 93 to 97,
            // so 96% stays quiet. Winning 5000 with nothing played gives no alarm.
            using var host = new Host((Group, "Payout.Enabled", 1), (Group, "Payout.PeriodUnderStudy.Unit", 2), (Group, "Payout.PeriodUnderStudy.Value", 8),
                (Group, "Payout.Limit.Upper", 2), (Group, "Payout.Limit.Lower", 2), ("PlayerTracking", "TerminalDefaultPayout", 90));
            host.Terminal(TerminalId, theoreticalPayout: (decimal?)theoreticalPayout);
            Meters(host, played, won);
            // Terminal 8 runs at 50%, outside any band, yet its name never appears, so only the
            // DTO's terminal is checked.
            host.Terminal(TerminalId + 1);
            Meters(host, 100000, 50000, TerminalId + 1);

            Assert.Equal(alarm, Run(host, CustomAlarmsTypes.PAYOUT));

            Assert.Equal(alarm ? new[] { "PROV - T7" } : new string[0], host.Alarms.ConvertAll(registered => registered.SourceName));
            Assert.Equal(alarm ? 1 : 0, host.Flags.Count);
        }

        [Fact]
        public void FlagEdgeRegistersOnceAndClearsWhenTheConditionEnds()
        {
            using var host = new Host((Group, "Payout.Enabled", 1), (Group, "Payout.PeriodUnderStudy.Unit", 2), (Group, "Payout.PeriodUnderStudy.Value", 8),
                (Group, "Payout.Limit.Upper", 2), (Group, "Payout.Limit.Lower", 2), ("PlayerTracking", "TerminalDefaultPayout", 90));
            var played = (int)TerminalStatusFlags.FLAG_CUSTOM_PLAYED;
            host.Terminal(TerminalId, playedWonFlags: played);
            Meters(host, 100000, 98000);

            // The first run sets the payout flag and registers an alarm. The second finds the flag
            // already set and writes neither an alarm nor flags. The third, with no meters left,
            // clears the payout flag and keeps the played flag.
            Run(host, CustomAlarmsTypes.PAYOUT);
            Run(host, CustomAlarmsTypes.PAYOUT);
            host.Sql("DELETE FROM TERMINAL_SAS_METERS_HISTORY");
            Run(host, CustomAlarmsTypes.PAYOUT);

            Assert.Single(host.Alarms);
            Assert.Equal(new[] { played | (int)TerminalStatusFlags.FLAG_CUSTOM_PAYOUT, played }, host.Flags.ConvertAll(flags => flags.Bitmask));
            Assert.Equal(new object[] { played }, host.Row("SELECT TS_PLAYED_WON_FLAGS FROM TERMINAL_STATUS"));
        }

        [Fact]
        public void HighRollerLimitsChooseThePlayersAndTheText()
        {
            using var host = new Host((Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30),
                (Group, "HighRoller.Limit.BetAverage", 50), (Group, "HighRoller.Limit.CoinIn", 1000));

            // Player 1 passes on average bet and player 2 on coin-in of 1500 over 1000; player 3
            // passes on neither. With both limits set, the text for player 2 reports both figures.
            Run(host, CustomAlarmsTypes.HIGHROLLER, new[] { Player(1, averageBet: 80, played: 500), Player(2, averageBet: 20, played: 1500), Player(3, averageBet: 20, played: 500) });

            Assert.Equal(new long?[] { 1, 2 }, host.Alarms.ConvertAll(alarm => alarm.AccountId));
            Assert.Equal("High roller: average bet $20.00 and played $1,500.00 in the last 30 minutes", host.Alarms[1].Text);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HighRollerAnonymousPlayersOnlyWhenProcessed(bool processAnonymous)
        {
            using var host = new Host((Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30),
                (Group, "HighRoller.Limit.BetAverage", 50), (Group, "HighRoller.ProcessAnonymous", processAnonymous ? 1 : 0));

            // Account 0 with user type 0 is anonymous and counts only when ProcessAnonymous is 1.
            // It is then stored with a null account id but notified with 0, under the anonymous
            // code and flag.
            Run(host, CustomAlarmsTypes.HIGHROLLER, new[] { Player(0, userType: 0), Player(1001) });

            Assert.Equal(processAnonymous ? new long?[] { null, 1001 } : new long?[] { 1001 }, host.Alarms.ConvertAll(alarm => alarm.AccountId));
            if (processAnonymous)
            {
                Assert.Equal((long)AlarmCode.HighRollerAnonymousPlayerInMachine, host.Alarms[0].Code);
                Assert.EndsWith("minutes (anonymous)", host.Alarms[0].Text);
                Assert.Equal((AlarmCode.HighRollerAnonymousPlayerInMachine, TerminalId, 0L), host.Notifications[0]);
                Assert.Equal((int)TerminalStatusFlags.FLAG_CUSTOM_HIGH_ROLLER_ANONYMOUS, host.Flags[0].Bitmask);
            }
        }

        [Fact]
        public void HighRollerLevelsAskTheHost()
        {
            using var host = new Host((Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30),
                (Group, "HighRoller.Limit.BetAverage", 50), (Group, "HighRoller.Levels", 3));
            var asked = new List<(int, int)>();

            // The callback receives each player's level with the configured limit of 3, in player
            // order, and alone decides who passes: here only level 4.
            Run(host, CustomAlarmsTypes.HIGHROLLER, new[] { Player(1, level: 2), Player(2, level: 4) },
                (level, limit) => { asked.Add((level, limit)); return level >= limit; });

            Assert.Equal(new[] { (2, 3), (4, 3) }, asked);
            Assert.Equal(new long?[] { 2 }, host.Alarms.ConvertAll(alarm => alarm.AccountId));
        }

        [Theory]
        [InlineData(10, false)]
        [InlineData(120, true)]
        public void HighRollerDoesNotRepeatInsideTheStudyWindow(int lastAlarmMinutesAgo, bool registered)
        {
            using var host = new Host((Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30), (Group, "HighRoller.Limit.BetAverage", 50));
            // Seeds a high-roller alarm already registered for account 1001 on terminal 7. At 10
            // minutes old it lies inside the 30-minute window and suppresses a new alarm and
            // notification; at 120 minutes old it does not.
            host.Sql("INSERT INTO ALARMS (AL_SOURCE_CODE, AL_SOURCE_ID, AL_ALARM_CODE, AL_SEVERITY, AL_REPORTED, AL_DATETIME, AL_ACCOUNT_ID) VALUES (100, @p0, @p1, 2, @p2, @p2, 1001)",
                TerminalId, (int)AlarmCode.HighRollerPlayerInMachine, DateTime.Now.AddMinutes(-lastAlarmMinutesAgo));

            Run(host, CustomAlarmsTypes.HIGHROLLER, new[] { Player(1001) });

            Assert.Equal(registered ? 1 : 0, host.Alarms.Count);
            Assert.Equal(registered ? 1 : 0, host.Notifications.Count);
            // The flag is written in both cases, so the repeat rule covers only the alarm and the
            // notification.
            Assert.Single(host.Flags);
        }

        #endregion

        #region Mistakes

        [Fact]
        public void NullDtoSwitchedOffOrUnknownTypeAnswersFalse()
        {
            // Jackpot is switched off even though 500 beats the limit of 10, so all three calls
            // answer false.
            using var host = new Host((Group, "Jackpot.Enabled", 0), (Group, "Jackpot.Limit.Amount", 10));
            host.Terminal(TerminalId);
            Handpays(host, HANDPAY_TYPE.JACKPOT, 1, 500);
            var logic = new CustomAlarmsController(host).CustomAlarmsBusinessLogic;

            Assert.False(logic.ConditionalRegister(null!, host.Register, host.Notify, (level, limit) => true, host.SetFlags, host.Transaction));
            Assert.False(Run(host, CustomAlarmsTypes.JACKPOT));
            Assert.False(Run(host, (CustomAlarmsTypes)99));
            Assert.Empty(host.Alarms);
        }

        [Theory]
        [InlineData(CustomAlarmsTypes.PAYOUT)]
        [InlineData(CustomAlarmsTypes.JACKPOT)]
        [InlineData(CustomAlarmsTypes.CANCELED_CREDIT)]
        [InlineData(CustomAlarmsTypes.COUNTERFEIT)]
        [InlineData(CustomAlarmsTypes.PLAYED)]
        [InlineData(CustomAlarmsTypes.WON)]
        [InlineData(CustomAlarmsTypes.HIGHROLLER)]
        public void NullTransactionAnswersFalse(CustomAlarmsTypes type)
        {
            // Every type is enabled, so the null transaction, not a disabled setting, is what
            // makes each call answer false.
            using var host = new Host((Group, "Payout.Enabled", 1), (Group, "Jackpot.Enabled", 1), (Group, "CanceledCredit.Enabled", 1), (Group, "Counterfeit.Enabled", 1),
                (Group, "Played.Enabled", 1), (Group, "Won.Enabled", 1), (Group, "HighRoller.Enabled", 1), (Group, "HighRoller.PeriodUnderStudy.Value", 30), (Group, "HighRoller.Limit.BetAverage", 50));
            var customAlarmDto = new CustomAlarmDto { TerminalId = TerminalId, AlarmType = type, CustomerPlayerDto = new[] { Player(1001) } };

            Assert.False(new CustomAlarmsController(host).CustomAlarmsBusinessLogic.ConditionalRegister(
                customAlarmDto, host.Register, host.Notify, (level, limit) => true, host.SetFlags, null!));
            Assert.Empty(host.Alarms);
        }

        [Fact]
        public void FailedRegisterOrUnknownTypeLeavesTheFlagsAlone()
        {
            using var host = new Host();
            var logic = new CustomAlarmsController(host).CustomAlarmsBusinessLogic;
            // A register callback that always fails. The application's own Func type is used
            // because System.Func cannot declare the out alarm id.
            Bralavia.Alarms.Application.CoreFramework.Func<AlarmSourceCode, long, string, long, string, AlarmSeverity, DateTime, bool, DateTime, long, System.Data.IDbTransaction, long?, bool> refuse =
                (AlarmSourceCode sourceCode, long sourceId, string sourceName, long alarmCode, string text, AlarmSeverity severity, DateTime dateTime,
                 bool reported, DateTime reportedDateTime, out long alarmId, System.Data.IDbTransaction transaction, long? accountId) =>
                {
                    alarmId = 0;
                    return false;
                };
            var alarmDto = new AlarmDto { AlarmType = CustomAlarmsTypes.PLAYED, TerminalId = TerminalId, NewFlagStatus = true, AlarmMessage = "STR_CUSTOM_ALARMS_PLAYED_COUNT" };

            // A failed register answers false and leaves the flags untouched. An unknown type and
            // a null DTO answer false as well.
            Assert.False(logic.SetStatusBitmaskAndInsertAlarm(alarmDto, refuse, host.Notify, host.SetFlags, host.Transaction));
            alarmDto.AlarmType = (CustomAlarmsTypes)99;
            Assert.False(logic.SetStatusBitmaskAndInsertAlarm(alarmDto, host.Register, host.Notify, host.SetFlags, host.Transaction));
            Assert.False(logic.SetStatusBitmaskAndInsertAlarm(null!, host.Register, host.Notify, host.SetFlags, host.Transaction));
            Assert.Empty(host.Alarms);
            Assert.Empty(host.Flags);
        }

        #endregion
    }
}
