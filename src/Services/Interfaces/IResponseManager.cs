/*
 * Builds responses: ResultOK wraps a result as success, and ResultKO makes a failed response of
 * any type carrying a message.
 */
using Bralavia.Alarms.Application.BusinessLayer.Dtos;

namespace Bralavia.Alarms.Application.Services.Interfaces
{
    public interface IResponseManager
    {
        ResponseDto<T> ResultOK<T>(T result);

        ResponseDto<T> ResultKO<T>(string message);
    }
}
