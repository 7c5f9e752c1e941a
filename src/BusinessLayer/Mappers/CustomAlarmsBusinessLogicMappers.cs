namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using Interfaces;

    /// <summary>
    /// CustomAlarmsBusinessLogicMappers
    /// </summary>
    public class CustomAlarmsBusinessLogicMappers : ICustomAlarmsBusinessLogicMappers
    {
        /// <summary>
        /// Members
        /// </summary>
        private readonly IPayoutsMapper _payoutsMapper;
        /// <summary>
        /// Each mapper is injected once and exposed read-only, so callers share the same instances
        /// for the life of this object.
        /// </summary>
        private readonly IJackpotsMapper _jackpotsMapper;
        private readonly ICanceledCreditsMapper _canceledCreditsMapper;
        private readonly ICounterFeitMapper _counterFeitsMapper;
        private readonly IPlayedsMapper _playedsMapper;
        private readonly IWonsMapper _wonsMapper;
        private readonly ICustomerPlayerMapper _customerPlayerMapper;
        private readonly IHighrollerAlarmsMapper _highrollerAlarmsMapper;

        /// <summary>
        /// Custom Alarms Business Logic Mappers
        /// </summary>
        /// <param name="payoutsMapper"></param>
        /// <param name="jackpotsMapper"></param>
        /// <param name="canceledCreditsMapper"></param>
        /// <param name="counterFeitsMapper"></param>
        /// <param name="playedsMapper"></param>
        /// <param name="wonsMapper"></param>
        /// <param name="customerPlayerMapper"></param>
        /// <param name="highrollerAlarmsMapper"></param>
        public CustomAlarmsBusinessLogicMappers(IPayoutsMapper payoutsMapper, IJackpotsMapper jackpotsMapper, ICanceledCreditsMapper canceledCreditsMapper, ICounterFeitMapper counterFeitsMapper, IPlayedsMapper playedsMapper, IWonsMapper wonsMapper, ICustomerPlayerMapper customerPlayerMapper, IHighrollerAlarmsMapper highrollerAlarmsMapper)
        {
            // Arguments are stored as given with no null check; a null mapper surfaces only when
            // its property is used.
            _payoutsMapper = payoutsMapper;
            _jackpotsMapper = jackpotsMapper;
            _canceledCreditsMapper = canceledCreditsMapper;
            _counterFeitsMapper = counterFeitsMapper;
            _playedsMapper = playedsMapper;
            _wonsMapper = wonsMapper;
            _customerPlayerMapper = customerPlayerMapper;
            _highrollerAlarmsMapper = highrollerAlarmsMapper;
        }

        /// <summary>
        /// Payouts Mapper
        /// </summary>
        public IPayoutsMapper PayoutsMapper { get { return _payoutsMapper; } }

        /// <summary>
        /// Jackpots Mapper
        /// </summary>
        public IJackpotsMapper JackpotsMapper { get { return _jackpotsMapper; } }

        /// <summary>
        /// Canceled Credits Mapper
        /// </summary>
        public ICanceledCreditsMapper CanceledCreditsMapper { get { return _canceledCreditsMapper; } }

        /// <summary>
        /// Counter Feit Mapper
        /// </summary>
        public ICounterFeitMapper CounterFeitsMapper { get { return _counterFeitsMapper; } }

        /// <summary>
        /// Played Mapper
        /// </summary>
        public IPlayedsMapper PlayedsMapper { get { return _playedsMapper; } }

        /// <summary>
        /// Won Mapper
        /// </summary>
        public IWonsMapper WonsMapper { get { return _wonsMapper; } }
        
        /// <summary>
        /// Customer Player Mapper
        /// </summary>
        public ICustomerPlayerMapper CustomerPlayerMapper { get { return _customerPlayerMapper; } }

        /// <summary>
        /// Highroller Alarms Mapper
        /// </summary>
        public IHighrollerAlarmsMapper HighrollerAlarmsMapper { get { return _highrollerAlarmsMapper; } }
    }
}
