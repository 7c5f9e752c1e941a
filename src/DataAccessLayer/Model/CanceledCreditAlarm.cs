/*
 * Holds one canceled-credit alarm record: the alarm type, terminal and provider identity, the
 * canceled amount and count, and a flags value. If it is filled by DataSetConverter, renaming a
 * property changes which column fills it.
 */
using System;
using Bralavia.Alarms.Application.Services;
using Bralavia.Constants.Legacy;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class CanceledCreditAlarm : ObjectBase<CanceledCreditAlarm>
    {
        public CustomAlarmsTypes alarm_type { set; get; }
        public Int32 canceled_credit_flags { set; get; }
        public String terminal_name { set; get; }
        public Int32 terminal_id { set; get; }
        public String provider_id { set; get; }
        public Decimal canceled_credit_amount { set; get; }
        public Int32 canceled_credit_quantity { set; get; }

    }
}
