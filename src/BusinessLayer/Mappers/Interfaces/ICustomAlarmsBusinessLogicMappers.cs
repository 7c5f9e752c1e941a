/*
 * Bundles the eight mappers the custom-alarms logic needs behind read-only properties, so one
 * object can be handed over instead of eight separate dependencies.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces
{
    public interface ICustomAlarmsBusinessLogicMappers
    {
        IPayoutsMapper PayoutsMapper { get; }

        IJackpotsMapper JackpotsMapper { get; }

        ICanceledCreditsMapper CanceledCreditsMapper { get; }

        ICounterFeitMapper CounterFeitsMapper { get; }

        IPlayedsMapper PlayedsMapper { get; }

        IWonsMapper WonsMapper { get; }

        ICustomerPlayerMapper CustomerPlayerMapper { get; }

        IHighrollerAlarmsMapper HighrollerAlarmsMapper { get; }
    }
}
