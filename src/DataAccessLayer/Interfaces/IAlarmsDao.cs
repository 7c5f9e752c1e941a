/*
 * Data access for alarms: reads an account's birthday alarm as an int and registers an alarm
 * model.
 */
using System.Data;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.DataAccessLayer.Interfaces
{
    public interface IAlarmsDao
    {
        int GetBirthDayAlarm(long accountId, IDbTransaction transaction);

        bool Register(RegisterAlarmModel model, IDbTransaction transaction);
    }
}
