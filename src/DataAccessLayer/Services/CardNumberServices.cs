/*
 * Wraps CardNumber's conversion of raw track data into its external form inside a ResponseDto, so
 * callers get a success or failure result instead of a boolean. The injected IResponseManager
 * builds both outcomes, and a failure carries a fixed message naming this method.
 */
using Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces;
using Bralavia.Alarms.Application.Services.Interfaces;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using WSI.Common;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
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
            // Starts empty and is then filled through the out argument of the conversion call.
            string result = string.Empty;
            // Track data that cannot be converted gives a failed response.
            return CardNumber.TrackDataToExternal(out result, trackData, cardsType)
                ? _responseManager.ResultOK(result)
                : _responseManager.ResultKO<string>("CardNumberServices.TrackDataToExternal -> 'track data could not be converted'");
        }
    }
}
