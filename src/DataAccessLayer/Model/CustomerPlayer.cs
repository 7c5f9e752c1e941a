/*
 * Holds one row about a player's session on a terminal. It carries the account id, user type and
 * holder level, track data, the session id and start time, the provider name, average bet, played
 * amount and a played/won flags value. It has only auto-properties, with no validation.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class CustomerPlayer : ObjectBase<CustomerPlayer>
    {
        public Int32 ac_user_type { set; get; }
        public Int32 ac_holder_level { set; get; }
        public Int32 played_won_flags { set; get; }
        public Int32 te_terminal_id { set; get; }
        public String te_name { set; get; }
        public String te_prov_id { set; get; }
        public Int64 ac_account_id { set; get; }
        public DateTime ps_started { set; get; }
        public String pv_name { set; get; }
        public Decimal average_bet { set; get; }
        public Decimal played_amount { set; get; }
        public String ac_track_data { set; get; }
        public Int64 ps_play_session_id { set; get; }
    }
}
