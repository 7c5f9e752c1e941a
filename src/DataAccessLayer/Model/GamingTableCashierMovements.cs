/*
 * Holds a gaming-table cashier movement total: an amount together with its currency ISO code and
 * cage currency type.
 */
using System;
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.DataAccessLayer.Model
{
    public class GamingTableCashierMovements : ObjectBase<GamingTableCashierMovements>
    {
        public Int32 cm_cage_currency_type { set; get; }
        public String cm_currency_iso_code { set; get; }
        public Decimal amount { set; get; }
    }
}
