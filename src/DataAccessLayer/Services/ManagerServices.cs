/*
 * Groups five data-access services behind one IManagerServices object so that consumers take a
 * single dependency: parameters, database time, miscellaneous database queries, resources and card
 * numbers. Each service is passed once through the constructor, kept in a read-only field and
 * exposed by a getter-only property, so the set cannot change after construction. No argument is
 * checked for null, so a null service shows up only when a caller uses its property.
 */
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;


namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
	public class ManagerServices: IManagerServices
    {
        #region Attributes
        private readonly IParametersServices _parametersServices;
        private readonly IWgdbServices _wgdbServices;
        private readonly IMiscDatabaseService _miscDatabaseService;
        private readonly IResourceServices _resourceServices;
        private readonly ICardNumberServices _cardNumberServices;
        #endregion

        #region Constructors
        public ManagerServices(   
                                IParametersServices parametersServices,
                                IWgdbServices  wgdbServices,
                                IMiscDatabaseService miscDatabaseService,
                                IResourceServices resourceServices,
                                ICardNumberServices cardNumberServices
            )
        {
            _parametersServices = parametersServices;
            _wgdbServices = wgdbServices;
            _miscDatabaseService = miscDatabaseService;
            _resourceServices = resourceServices;
            _cardNumberServices = cardNumberServices;
        }
        #endregion

        /// <summary>
        /// Each property returns the same instance for the whole lifetime of this object, with no
        /// lookup or wrapping.
        /// </summary>
        public IParametersServices ParametersServices
        {
            get { return _parametersServices; }
        }

        public IWgdbServices WgdbServices
        {
            get { return _wgdbServices; }
        }

        public IMiscDatabaseService MiscDatabaseService
        {
            get { return _miscDatabaseService; }
        }

        public IResourceServices ResourceServices
        {
            get { return _resourceServices; }
        }

        public ICardNumberServices CardNumberServices
        {
            get { return _cardNumberServices; }
        }
    }
}
