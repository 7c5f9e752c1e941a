/*
 * Builds a private Autofac container for the gaming table alarms business logic when the
 * controller is constructed. It registers the caller's logger, the logging, conversion and
 * parameter services, and the response manager. It also registers the gaming table alarms
 * data-access object, its mapper and the business logic. The GamingTableAlarmsBusinessLogic
 * property resolves the logic from that container on each read.
 */
using Autofac;
using Autofac.Builder;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Interfaces;
using Bralavia.CommonExtended;
using Bralavia.Drawings.Application.BusinessLayer.Mappers.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Mappers;

using Bralavia.Alarms.Application.DataAccessLayer.Services;
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.DataAccessLayer.Daos;
using Bralavia.Alarms.Application.DataAccessLayer.Interfaces;
using Bralavia.Alarms.Application.Controllers.Interfaces;
using Bralavia.Logger;

namespace Bralavia.Alarms.Application.Controllers
{
    public class GamingTableAlarmsController : IGamingTableAlarmsController
    {

        private readonly IContainer _container;

        ///<summary>
        /// Alarms Constructor
        ///</summary>
        public GamingTableAlarmsController(ILogger logger)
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

            // The caller's logger is registered as an existing object, so it is the instance
            // handed to any component needing ILogger.
            builder.Register(logger).As<ILogger>();
            builder.Register<ExtendedLogger>().As<IExtendedLogger>();
            builder.Register<DataSetConverter>().As<IDataSetConverter>();
            builder.Register<ParametersServices>().As<IParametersServices>();            

            builder.Register<ResponseManager>().As<IResponseManager>();

            // GamingTableAlarmsDao takes an IExtendedLogger and an IDataSetConverter in its
            // constructor, so both registrations above must stay for it to resolve.
            builder.Register<GamingTableAlarmsDao>().As<IGamingTableAlarmsDao>();

            builder.Register<GamingTableAlarmsMapper>().As<IGamingTableAlarmsMapper>();
            builder.Register<GamingTableAlarmsBusinessLogic>().As<IGamingTableAlarmsBusinessLogic>();

            return builder.Build();
        }

        #endregion Private        

        /// <summary>
        /// Resolution happens on each read, so a missing registration fails here rather than in the
        /// constructor.
        /// </summary>
        public IGamingTableAlarmsBusinessLogic GamingTableAlarmsBusinessLogic => _container.Resolve<IGamingTableAlarmsBusinessLogic>();
    }
}
