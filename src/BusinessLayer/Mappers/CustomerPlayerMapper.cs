/*
 * Converts player-session rows both ways between the data-access CustomerPlayer model, whose
 * property names carry prefixes such as ac_, te_, ps_ and pv_, and CustomerPlayerDto, which drops
 * them. Each single-item overload copies the same thirteen fields in opposite directions. Average
 * bet and played amount are copied as stored and are not computed here. The list overloads send
 * each element to the single-item overload of the same direction and hold no state.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using CustomAlarms.Dtos;
    using DataAccessLayer.Model;
    using Mappers.Interfaces;

    /// <summary>
    /// CustomerPlayerMapper
    /// </summary>
    public class CustomerPlayerMapper : ICustomerPlayerMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="customerPlayerModel"></param>
        /// <returns></returns>
        public CustomerPlayerDto Map(CustomerPlayer customerPlayerModel)
        {
            // A null model returns null, so callers that map single rows must handle that result.
            if (customerPlayerModel != null)
            {
                // Every property is a plain assignment, so the DTO holds exactly the values read
                // from the model. A field renamed on either side must change here and in the
                // reverse block, or round trips lose it.
                return new CustomerPlayerDto
                {
                    UserType = customerPlayerModel.ac_user_type,
                    HolderLevel = customerPlayerModel.ac_holder_level,
                    PlayedWonFlags = customerPlayerModel.played_won_flags,
                    TerminalId = customerPlayerModel.te_terminal_id,
                    TerminalName = customerPlayerModel.te_name,
                    ProviderId = customerPlayerModel.te_prov_id,
                    AccountId = customerPlayerModel.ac_account_id,
                    PsStarted = customerPlayerModel.ps_started,
                    ProviderName = customerPlayerModel.pv_name,
                    AverageBet = customerPlayerModel.average_bet,
                    PlayedAmount = customerPlayerModel.played_amount,
                    TrackData = customerPlayerModel.ac_track_data,
                    PsPlaySessionId = customerPlayerModel.ps_play_session_id
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="customerPlayersModel"></param>
        /// <returns></returns>
        public IEnumerable<CustomerPlayerDto> Map(IEnumerable<CustomerPlayer> customerPlayersModel)
        {
            // A null source yields this empty list. A non-null one gives one entry per input in
            // order, with a null entry for each null row.
            var customerPlayerDto = new List<CustomerPlayerDto>();

            if (customerPlayersModel != null)
            {
                foreach (var item in customerPlayersModel)
                {
                    customerPlayerDto.Add(Map(item));
                }
            }

            return customerPlayerDto;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="customerPlayerDto"></param>
        /// <returns></returns>
        public CustomerPlayer Map(CustomerPlayerDto customerPlayerDto)
        {
            if (customerPlayerDto != null)
            {
                return new CustomerPlayer
                {
                    ac_user_type = customerPlayerDto.UserType,
                    ac_holder_level = customerPlayerDto.HolderLevel,
                    played_won_flags = customerPlayerDto.PlayedWonFlags,
                    te_terminal_id = customerPlayerDto.TerminalId,
                    te_name = customerPlayerDto.TerminalName,
                    te_prov_id = customerPlayerDto.ProviderId,
                    ac_account_id = customerPlayerDto.AccountId,
                    ps_started = customerPlayerDto.PsStarted,
                    pv_name = customerPlayerDto.ProviderName,
                    average_bet = customerPlayerDto.AverageBet,
                    played_amount = customerPlayerDto.PlayedAmount,
                    ac_track_data = customerPlayerDto.TrackData,
                    ps_play_session_id = customerPlayerDto.PsPlaySessionId
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="customerPlayersDto"></param>
        /// <returns></returns>
        public IEnumerable<CustomerPlayer> Map(IEnumerable<CustomerPlayerDto> customerPlayersDto)
        {
            // Same rule as the model-to-DTO list overload: it never returns null, and a deferred
            // source is enumerated once, here.
            var customerPlayerModel = new List<CustomerPlayer>();

            if (customerPlayersDto != null)
            {
                foreach (var item in customerPlayersDto)
                {
                    customerPlayerModel.Add(Map(item));
                }
            }

            return customerPlayerModel;
        }
    }
}
