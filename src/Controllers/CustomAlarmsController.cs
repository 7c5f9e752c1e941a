/*
 * Wires up the custom alarms business logic through a private Autofac container that is built once
 * per controller instance. The constructor passes the caller's logger into Register, which maps
 * each concrete class to its interface. These cover the shared services, the custom alarms
 * data-access object, the response manager, one mapper per alarm kind, a class that groups the
 * mappers, and finally the business logic itself. Callers reach the logic only through the
 * CustomAlarmsBusinessLogic property, which resolves it from the container.
 */
using Autofac;
using Autofac.Builder;
using Bralavia.Logger;
using Bralavia.CommonExtended;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms;
using Bralavia.Alarms.Application.BusinessLayer.CustomAlarms.Interfaces;

using Bralavia.Alarms.Application.DataAccessLayer.Services;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Daos;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.Controllers.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Mappers;
using Bralavia.Alarms.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Drawings.Application.BusinessLayer.Mappers.Interfaces;

namespace Bralavia.Alarms.Application.Controllers
{
    public class CustomAlarmsController : ICustomAlarmsController
    {
        /// <summary>
        /// Holds every registration made in Register; the property below is the only thing that
        /// reads it.
        /// </summary>
        private readonly IContainer _container;

        ///<summary>
        /// Alarms Constructor
        ///</summary>
        public CustomAlarmsController(ILogger logger)
        {
            _container = Register(logger);
        }

        #region Private        

        /// <summary>
        /// Register all classes
        /// </summary>
        private static IContainer Register(ILogger logger)
        {
            var builder = new ContainerBuilder();

            // Registered as the existing object, so anything built here that asks for ILogger
            // receives the logger given to the constructor.
            builder.Register(logger).As<ILogger>();
            builder.Register<ExtendedLogger>().As<IExtendedLogger>();
            builder.Register<DataSetConverter>().As<IDataSetConverter>();
            builder.Register<ParametersServices>().As<IParametersServices>();
            builder.Register<ResourceServices>().As<IResourceServices>();
            builder.Register<WgdbServices>().As<IWgdbServices>();            
            builder.Register<MiscDatabaseService>().As<IMiscDatabaseService>();
            builder.Register<CardNumberServices>().As<ICardNumberServices>();
            builder.Register<ManagerServices>().As<IManagerServices>();

            builder.Register<CustomAlarmsDao>().As<ICustomAlarmsDao>();

            builder.Register<ResponseManager>().As<IResponseManager>();

            // Each mapper is registered under its own interface. One left out here is only noticed
            // when a component resolved from this container asks for it, which happens at the
            // property read, not during construction.
            builder.Register<CanceledCreditsMapper>().As<ICanceledCreditsMapper>();
            builder.Register<CounterFeitMapper>().As<ICounterFeitMapper>();
            builder.Register<CustomerPlayerMapper>().As<ICustomerPlayerMapper>();
            builder.Register<GamingTableAlarmsMapper>().As<IGamingTableAlarmsMapper>();
            builder.Register<HighrollerAlarmsMapper>().As<IHighrollerAlarmsMapper>();
            builder.Register<JackpotsMapper>().As<IJackpotsMapper>();
            builder.Register<PayoutsMapper>().As<IPayoutsMapper>();
            // The class and interface names differ here (PlayedMapper and IPlayedsMapper), so a
            // search for one name will not find the other.
            builder.Register<PlayedMapper>().As<IPlayedsMapper>();
            builder.Register<WonsMapper>().As<IWonsMapper>();

            builder.Register<CustomAlarmsBusinessLogicMappers>().As<ICustomAlarmsBusinessLogicMappers>();

            builder.Register<CustomAlarmsBusinessLogic>().As<ICustomAlarmsBusinessLogic>();

            return builder.Build();
        }

        #endregion Private        

        /// <summary>
        /// Each read asks the container again, so resolution errors surface at this point.
        /// </summary>
        public ICustomAlarmsBusinessLogic CustomAlarmsBusinessLogic => _container.Resolve<ICustomAlarmsBusinessLogic>();
    }
}
