/*
 * Converts card track data of a given card type to its external form, wrapped in a ResponseDto.
 */
using Bralavia.Alarms.Application.BusinessLayer.Dtos;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services.Interfaces
{
    public interface ICardNumberServices
    {
        ResponseDto<string> TrackDataToExternal(string trackData, int cardsType);
    }
}
