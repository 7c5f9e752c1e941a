/*
 * Wraps the alarms DAO so that registering an alarm and reading an account's birthday alarm do not
 * throw. Each call traces its entry, asks the DAO and packs the answer into a ResponseDto through
 * the response manager. A DAO exception becomes a failed response carrying the exception's
 * message, the exception itself is logged, and the leave trace then records whichever response was
 * built. The transaction comes from the caller and is passed straight through, so committing or
 * rolling back stays the caller's job.
 */
using System;
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.Alarms.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Logger;

namespace Bralavia.Alarms.Application.BusinessLayer.Alarms
{
    /// <summary>
    /// Alarm registration and the birthday check. Each call catches its own exceptions and reports
    /// them as a failed response instead of throwing.
    /// </summary>
    public class AlarmsBusinessLogic : IAlarmsBusinessLogic
    {
        private readonly IExtendedLogger _logger;
        private readonly IAlarmsDao _alarmsDao;
        private readonly IResponseManager _responseManager;

        public AlarmsBusinessLogic(IExtendedLogger logger, IAlarmsDao alarmsDao, IResponseManager responseManager)
        {
            _logger = logger;
            _alarmsDao = alarmsDao;
            _responseManager = responseManager;
        }

        /// <summary>
        /// Inserts one alarm row from the model.
        /// </summary>
        public ResponseDto<bool> Register(RegisterAlarmModel model, IDbTransaction transaction)
        {
            _logger.Trace(string.Format("Enter AlarmsBusinessLogic.Register(model: '{0}')", model));

            ResponseDto<bool> responseDto;

            try
            {
                responseDto = _responseManager.ResultOK(_alarmsDao.Register(model, transaction));
            }
            catch (Exception exception)
            {
                // The failed response keeps only the message text; the exception object goes to
                // the log on the next line.
                responseDto = _responseManager.ResultKO<bool>(exception.Message);
                _logger.Exception(exception);
            }

            _logger.Trace(string.Format("Leave AlarmsBusinessLogic.Register().Return: {0}", responseDto));
            return responseDto;
        }

        /// <summary>
        /// The alarm type that the database sets for the account's birthday.
        /// </summary>
        public ResponseDto<int> GetBirthDayAlarm(long accountId, IDbTransaction transaction)
        {
            _logger.Trace(string.Format("Enter AlarmsBusinessLogic.GetBirthDayAlarm(accountId: '{0}')", accountId));

            ResponseDto<int> responseDto;

            try
            {
                // The DAO's integer is returned as it comes, with no check on its value here.
                responseDto = _responseManager.ResultOK(_alarmsDao.GetBirthDayAlarm(accountId, transaction));
            }
            catch (Exception exception)
            {
                responseDto = _responseManager.ResultKO<int>(exception.Message);
                _logger.Exception(exception);
            }

            _logger.Trace(string.Format("Leave AlarmsBusinessLogic.GetBirthDayAlarm().Return: {0}", responseDto));
            return responseDto;
        }
    }
}
