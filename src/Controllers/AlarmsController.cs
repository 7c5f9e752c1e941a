/*
 * Builds a private Autofac container for each controller instance and hands out the alarms
 * business logic from it. The constructor passes the caller's logger to Register. Register maps
 * each concrete class to its interface: the logger, the shared services, the data set converter,
 * the response manager, the alarms data-access object and the business logic. It builds the
 * container once, and the AlarmsBusinessLogic property resolves from that container.
 */
using Autofac;
using Autofac.Builder;
using Bralavia.Logger;
using Bralavia.CommonExtended;
using Bralavia.Alarms.Application.BusinessLayer.Alarms;
using Bralavia.Alarms.Application.BusinessLayer.Alarms.Interfaces;

using Bralavia.Alarms.Application.DataAccessLayer.Services;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Daos;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.Controllers.Interfaces;

namespace Bralavia.Alarms.Application.Controllers
{
    public class AlarmsController : IAlarmsController
    {
        /// <summary>
        /// Built once in the constructor and never replaced; every resolution goes through it.
        /// </summary>
        private readonly IContainer _container;

        ///<summary>
        /// Alarms Constructor
        ///</summary>
        public AlarmsController(ILogger logger)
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

            // The logger passed to the constructor is registered as an existing object, not as a
            // type, so components that ask for ILogger get that caller's logger.
            builder.Register(logger).As<ILogger>();
            builder.Register<ExtendedLogger>().As<IExtendedLogger>();
            builder.Register<DataSetConverter>().As<IDataSetConverter>();
            builder.Register<ParametersServices>().As<IParametersServices>();
            builder.Register<ResourceServices>().As<IResourceServices>();
            builder.Register<WgdbServices>().As<IWgdbServices>();                              

            builder.Register<ResponseManager>().As<IResponseManager>();

            builder.Register<AlarmsDao>().As<IAlarmsDao>();

            builder.Register<AlarmsBusinessLogic>().As<IAlarmsBusinessLogic>();

            return builder.Build();
        }

        #endregion Private        

        /// <summary>
        /// Resolves on every read. The container is not checked when it is built, so a dependency
        /// missing from Register fails here on first use, not in the constructor.
        /// </summary>
        public IAlarmsBusinessLogic AlarmsBusinessLogic => _container.Resolve<IAlarmsBusinessLogic>();
    }
}
