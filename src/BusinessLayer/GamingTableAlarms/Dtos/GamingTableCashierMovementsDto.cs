/*
 * One cashier movement row: a cage currency type, the movement's currency ISO code and its amount,
 * which the loss checks convert and sum.
 */
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos
{
    public class GamingTableCashierMovementsDto : ObjectBase<GamingTableCashierMovementsDto>
    {
        public int CageCurrencyType { get; set; }
        public string CurrencyIsoCode { get; set; }
        public decimal Amount { get; set; }
    }
}
