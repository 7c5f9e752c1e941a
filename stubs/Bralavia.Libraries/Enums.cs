// Stand-in for the maker's Bralavia.Enums and WELVOLIA.Common libraries (not served by any
// registry): the enumerations the gaming-table queries bind, with values chosen here.
namespace Bralavia.Enums
{
    public enum CageCurrencyType
    {
        ChipsColor = 1003
    }
}

namespace WELVOLIA.Common
{
    public enum CASHIER_MOVEMENT
    {
        CASH_CLOSING_SHORT = 160,
        CASH_CLOSING_OVER = 161,
        GAMING_TABLE_GAME_NETWIN = 1300,
        GAMING_TABLE_GAME_NETWIN_CLOSE = 1301
    }

    public enum OperationCode
    {
        CHIPS_SALE = 80,
        CHIPS_SALE_WITH_RECHARGE = 81
    }
}
