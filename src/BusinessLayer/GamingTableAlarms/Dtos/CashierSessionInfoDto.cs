/*
 * Carries the cashier session id and the terminal id; the gaming table loss checks select rows by
 * one or the other.
 */
using Bralavia.Alarms.Application.Services;

namespace Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos
{
    public class CashierSessionInfoDto : ObjectBase<CashierSessionInfoDto>
    {
        public long CashierSessionId { get; set; }

        public int TerminalId { get; set; }
    }
}
