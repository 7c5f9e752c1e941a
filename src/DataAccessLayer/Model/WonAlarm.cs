/*
 * Holds one won-amount alarm record for a terminal: the won amount and count, flags, and terminal
 * and provider identity. It also holds the outcome fields that say whether to create an alarm and
 * with which type, message and message parameters.
 */
using System;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class WonAlarm : ObjectBase<WonAlarm>
    {
        public CustomAlarmsTypes alarm_type { set; get; }
        public Int32 won_flags { set; get; }
        public String terminal_name { set; get; }
        public String provider_id { set; get; }
        public Decimal won_amount { set; get; }
        public Int32 won_quantity { set; get; }
        public Int32 terminal_id { set; get; }

        public String alarm_message { set; get; }
        public String[] alarm_message_param { set; get; }
        public Boolean create_alarm { set; get; }
    }
}
