/*
 * Exposes the alarms business logic through a get-only property; the host reaches it this way.
 */
using Bralavia.Alarms.Application.BusinessLayer.Alarms.Interfaces;

namespace Bralavia.Alarms.Application.Controllers.Interfaces
{
    public interface IAlarmsController
    {
        IAlarmsBusinessLogic AlarmsBusinessLogic { get; }
    }
}
