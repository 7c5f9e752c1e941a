/*
 * Holds payout figures for one terminal as decimals: the theoretical, played, won and calculated
 * payout values. It also carries terminal and provider identity and a flags value, with plain
 * properties only.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class PayoutAlarm : ObjectBase<PayoutAlarm>
    {
        public Int32 bill_flags { set; get; }
        public String terminal_name { set; get; }
        public String provider_id { set; get; }
        public Decimal payout_theorical { set; get; }
        public Decimal payout_played { set; get; }
        public Decimal payout_won { set; get; }
        public Decimal payout_calculated { set; get; }

        public Int32 terminal_id { set; get; }
    }
}
