// Stand-in for the maker's Bralavia.Logger library (not served by any registry): the host's logger
// interface and the extended logger that the controllers register, writing through that logger.
using System;

namespace Bralavia.Logger
{
    /// <summary>
    /// The host program's logger, handed to each controller's constructor.
    /// </summary>
    public interface ILogger
    {
        void Log(string message);
    }

    public interface IExtendedLogger
    {
        void Trace(string message);

        void Exception(Exception exception);
    }

    public class ExtendedLogger : IExtendedLogger
    {
        private readonly ILogger _logger;

        public ExtendedLogger(ILogger logger)
        {
            _logger = logger;
        }

        public void Trace(string message)
        {
            _logger.Log("TRACE " + message);
        }

        public void Exception(Exception exception)
        {
            _logger.Log("EXCEPTION " + exception);
        }
    }
}
