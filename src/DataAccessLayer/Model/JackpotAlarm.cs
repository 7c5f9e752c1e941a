/*
 * Holds one jackpot alarm record: terminal and provider identity, a jackpot amount and count, and
 * a flags value, all as plain auto-properties.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class JackpotAlarm : ObjectBase<JackpotAlarm>
    {
        public Int32 jackpot_flags { set; get; }
        public String terminal_name { set; get; }
        public Int32 terminal_id { set; get; }
        public String provider_id { set; get; }
        public Decimal jackpot_amount { set; get; }
        public Int32 jackpot_quantity { set; get; }
    }
}
