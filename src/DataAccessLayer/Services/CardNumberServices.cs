using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using WSI.Common;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
    /// <summary>
    /// Converts raw card track data to its external number form through the shared CardNumber
    /// helper.
    /// </summary>
    public class CardNumberServices : ICardNumberServices
    {
        #region Attributes
        private readonly IResponseManager _responseManager;
        #endregion

        #region Constructors
        public CardNumberServices(IResponseManager responseManager)
        {
            _responseManager = responseManager;
        }
        #endregion

        public ResponseDto<string> TrackDataToExternal(string trackData, int cardsType)
        {
            string result = string.Empty;
            // The conversion's own return value is ignored, so the response is always OK; the
            // result may stay empty.
            CardNumber.TrackDataToExternal(out result, trackData, cardsType);
            return _responseManager.ResultOK(result);
        }
    }
}
