/*
 * Exposes the gaming-table alarms business logic through a get-only property; the host reaches it
 * this way.
 */
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Interfaces;

namespace Bralavia.Alarms.Application.Controllers.Interfaces
{
    public interface IGamingTableAlarmsController
    {
        IGamingTableAlarmsBusinessLogic GamingTableAlarmsBusinessLogic { get; }
    }
}
