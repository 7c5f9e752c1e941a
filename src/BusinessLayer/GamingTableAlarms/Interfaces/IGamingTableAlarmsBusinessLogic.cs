/*
 * Contract for the gaming-table loss checks by cashier session, the customer's chip purchases, and
 * typed reads of the gaming-table alarm general parameters.
 */
using System.Data;
using Bralavia.Alarms.Application.BusinessLayer.Dtos;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
using Bralavia.Alarms.Application.CoreFramework;
using WSI.Common;

namespace Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Interfaces
{
    public interface IGamingTableAlarmsBusinessLogic
    {
        /// <summary>
        /// The exchange callback takes an amount with two currency codes and returns a Currency,
        /// leaving the conversion to the caller.
        /// </summary>
        ResponseDto<Currency> CheckForAlarmGamblingTable3DaysLossFor(CashierSessionInfoDto cashierSessionInfoDto, Func<Currency, string, string, IDbTransaction, Currency> getExchangeFunction, IDbTransaction transaction);

        ResponseDto<Currency> CheckForAlarmSessionLossFor(CashierSessionInfoDto cashierSessionInfoDto, Func<Currency, string, string, IDbTransaction, Currency> getExchangeFunction, IDbTransaction transaction);

        ResponseDto<CustomerChipsPurchasesOutDto> HasCustomerChipsPurchases(long accountId, IDbTransaction transaction);

        T GetGeneralParamAlarmsGamingTables<T>(string name);

        T GetGeneralParamAlarmsGamingTables<T>(string name, T defaultValue);

        /// <summary>
        /// This int read takes a default plus minimum and maximum bounds, on top of the generic
        /// forms.
        /// </summary>
        int GetInt32GeneralParamAlarmsGamingTables(string name, int defaultValue, int min, int max);
    }
}
