/*
 * Holds one counterfeit-bill alarm record: the terminal and provider it concerns, the bill count
 * and a flags value. The class has only plain properties.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class CounterFeitAlarm : ObjectBase<CounterFeitAlarm>
    {
        public Int32 bill_flags { set; get; }
        public String terminal_name { set; get; }
        public Int32 terminal_id { set; get; }
        public String provider_id { set; get; }
        public Int32 bill_quantity { set; get; }
    }
}
