/*
 * Holds one played-amount alarm record for a terminal: the alarm type, played amount and count,
 * terminal and provider identity, and a flags value. It has no behaviour of its own.
 */
using System;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class PlayedAlarm : ObjectBase<PlayedAlarm>
    {
        public CustomAlarmsTypes alarm_type { set; get; }
        public Int32 played_flags { set; get; }
        public String terminal_name { set; get; }
        public String provider_id { set; get; }
        public Decimal played_amount { set; get; }
        public Int32 played_quantity { set; get; }
        public Int32 terminal_id { set; get; }
    }
}
