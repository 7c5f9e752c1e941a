/*
 * Wraps either a result or an error message in a ResponseDto, with the Success flag telling the
 * two apart.
 */
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;

namespace Bralavia.Alarms.Application.Services
{
    public class ResponseManager : IResponseManager
    {
        public ResponseDto<T> ResultOK<T>(T result)
        {
            return new ResponseDto<T>
            {
                DataOut = result,
                Message = string.Empty,
                Success = true
            };
        }

        /// <summary>
        /// DataOut is left at default(T), which is 0 for an int, so callers must check Success
        /// instead of testing DataOut.
        /// </summary>
        public ResponseDto<T> ResultKO<T>(string message)
        {
            return new ResponseDto<T>
            {
                DataOut = default(T),
                Message = message,
                Success = false
            };
        }
    }
}
