/*
 * Contract for alarm registration and the birthday-alarm lookup. Both take the caller's
 * transaction and return their result inside a ResponseDto rather than bare.
 */
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Alarms.Application.BusinessLayer.Alarms.Interfaces
{
    public interface IAlarmsBusinessLogic
    {
        ResponseDto<bool> Register(RegisterAlarmModel model, IDbTransaction transaction);

        ResponseDto<int> GetBirthDayAlarm(long accountId, IDbTransaction transaction);
    }
}
