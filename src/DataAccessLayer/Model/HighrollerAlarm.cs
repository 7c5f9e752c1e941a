/*
 * Holds one high-roller candidate: provider and terminal, the play session start, average bet,
 * track data, a date limit and flags. It also holds the alarm outcome fields: whether to create an
 * alarm, and its type, message and message parameters.
 */
using System;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class HighrollerAlarm : ObjectBase<HighrollerAlarm>
    {
        public String provider_id { set; get; }
        public String provider_name { set; get; }
        public Int32 terminal_id { set; get; }
        public String terminal_name { set; get; }
        /// <summary>
        /// Nullable, so a record with no account id can be represented.
        /// </summary>
        public Int64? account_id { set; get; }
        public DateTime play_session_start_date { set; get; }
        public Decimal bet_average { set; get; }
        public String track_data { set; get; }
        public DateTime date_limit { set; get; }
        public Int32 played_won_flags { set; get; }

        public Boolean new_flags_status { set; get; }
        public Boolean create_alarm { set; get; }

        public CustomAlarmsTypes alarm_type { set; get; }
        public String alarm_message { set; get; }
        public String[] alarm_message_param { set; get; }
    }
}
