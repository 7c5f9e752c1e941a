/*
 * Exposes the custom-alarms business logic through a get-only property; the host reaches it this
 * way.
 */
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Interfaces;

namespace Bralavia.Alarms.Application.Controllers.Interfaces
{
    public interface ICustomAlarmsController
    {
        ICustomAlarmsBusinessLogic CustomAlarmsBusinessLogic { get; }
    }
}
