/*
 * Generic result envelope holding a success flag, a message and a typed payload in DataOut.
 */
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.BusinessLayer.Dtos
{
    public class ResponseDto<T> : ObjectBase<ResponseDto<T>>
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public T DataOut { get; set; }
    }
}
