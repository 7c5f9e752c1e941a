/*
 * Result of the chips purchase check: whether the account has a chips sale and how many minutes
 * have passed since the last one.
 */
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos
{
    public class CustomerChipsPurchasesOutDto : ObjectBase<CustomerChipsPurchasesOutDto>
    {
        public bool HasCustomerChipsPurchases { get; set; }

        public int MinutesFromLastChipsSale { get; set; }
    }
}
