/*
 * Groups the five data-access services behind read-only properties, so one object reaches
 * parameters, clock, database settings, resources and card numbers.
 */
namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface IManagerServices
    {
        IParametersServices ParametersServices { get; }

        IWgdbServices WgdbServices { get; }

        IMiscDatabaseService MiscDatabaseService { get; }

        IResourceServices ResourceServices { get; }

        ICardNumberServices CardNumberServices { get; }
    }
}
