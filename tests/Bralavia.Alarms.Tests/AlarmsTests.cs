/*
 * Checks AlarmsBusinessLogic against a Host that supplies the transaction. Register inserts one
 * ALARMS row from a RegisterAlarmModel, and GetBirthDayAlarm grades an account's birthday by how
 * near it is. Both answer a failed response, without writing an alarm, when the model or the
 * transaction is missing.
 */
using System;
using Bralavia.Alarms.Application.Controllers;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Xunit;

namespace Bralavia.Alarms.Tests
{
    public class AlarmsTests
    {
        [Fact]
        public void RegisterInsertsOneAlarmRow()
        {
            using var host = new Host();
            var model = new RegisterAlarmModel { SourceCode = 5, SourceId = 12, SourceName = "PROV - T12", AlarmCode = 65580, Description = "Bill rejected", Severity = 1 };

            var response = new AlarmsController(host).AlarmsBusinessLogic.Register(model, host.Transaction);

            Assert.True(response.Success);
            Assert.True(response.DataOut);
            // The COUNT(*) OVER () column makes the same row prove that exactly one alarm exists.
            // The alarm name is expected to be User even though the model sets none.
            Assert.Equal(new object[] { 5, 12L, "PROV - T12", 65580, "User", "Bill rejected", 1, 1 }, host.Row(
                "SELECT AL_SOURCE_CODE, AL_SOURCE_ID, AL_SOURCE_NAME, AL_ALARM_CODE, AL_ALARM_NAME, AL_ALARM_DESCRIPTION, AL_SEVERITY, COUNT(*) OVER () FROM ALARMS"));
        }

        [Fact]
        public void BirthDayAlarmTellsTodayFromSoonFromLater()
        {
            using var host = new Host(("Accounts", "Player.BirthdayWarningDays", 5));
            var today = DateTime.Today;
            host.Sql("INSERT INTO ACCOUNTS (AC_ACCOUNT_ID, AC_HOLDER_BIRTH_DATE) VALUES (1, @p0), (2, @p1), (3, @p2)",
                today.AddYears(-30), today.AddYears(-30).AddDays(4), today.AddYears(-30).AddDays(6));
            var logic = new AlarmsController(host).AlarmsBusinessLogic;

            // With a 5-day warning window, a birthday today gives 1 and one 4 days ahead gives 2.
            // One 6 days ahead lies past the window and gives 0.
            Assert.Equal(1, logic.GetBirthDayAlarm(1, host.Transaction).DataOut);
            Assert.Equal(2, logic.GetBirthDayAlarm(2, host.Transaction).DataOut);
            Assert.Equal(0, logic.GetBirthDayAlarm(3, host.Transaction).DataOut);
        }

        [Fact]
        public void MissingTransactionOrModelAnswersFailedResponse()
        {
            using var host = new Host();
            var logic = new AlarmsController(host).AlarmsBusinessLogic;

            var noModel = logic.Register(null!, host.Transaction);
            var noTransaction = logic.Register(new RegisterAlarmModel { SourceName = "x", Description = "y" }, null!);
            var birthdayWithoutTransaction = logic.GetBirthDayAlarm(1, null!);

            Assert.False(noModel.Success);
            Assert.Contains("model is null", noModel.Message);
            Assert.False(noTransaction.Success);
            Assert.Contains("transaction is null", noTransaction.Message);
            Assert.False(birthdayWithoutTransaction.Success);
            // The count of 0 shows that none of the failed calls wrote an alarm.
            Assert.Equal(new object[] { 0 }, host.Row("SELECT COUNT(*) FROM ALARMS"));
        }
    }
}
