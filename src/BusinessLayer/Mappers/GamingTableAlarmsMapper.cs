/*
 * Converts gaming-table cashier movement rows, holding cage currency type, currency ISO code and
 * amount, between the data-access model and GamingTableCashierMovementsDto. The two single-item
 * overloads copy the same three fields in opposite directions. The list overload converts only
 * model rows to DTOs, calling the model-to-DTO overload for each element.
 */
namespace Bralavia.Alarms.Application.BusinessLayer.Mappers
{
    using System.Collections.Generic;
    using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
    using Bralavia.Alarms.Application.DataAccessLayer.Model;
    using Drawings.Application.BusinessLayer.Mappers.Interfaces;

    /// <summary>
    /// GamingTableAlarmsMapper
    /// </summary>
    public class GamingTableAlarmsMapper : IGamingTableAlarmsMapper
    {
        /// <summary>
        /// Map
        /// </summary>
        /// <param name="gamingTableCashierMovementsModel"></param>
        /// <returns></returns>
        public GamingTableCashierMovementsDto Map(GamingTableCashierMovements gamingTableCashierMovementsModel)
        {
            // A null model returns null rather than a DTO filled with default values.
            if (gamingTableCashierMovementsModel != null)
            {
                return new GamingTableCashierMovementsDto
                {
                    CageCurrencyType = gamingTableCashierMovementsModel.cm_cage_currency_type,
                    CurrencyIsoCode = gamingTableCashierMovementsModel.cm_currency_iso_code,
                    Amount = gamingTableCashierMovementsModel.amount
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="gamingTableCashierMovementsDto"></param>
        /// <returns></returns>
        public GamingTableCashierMovements Map(GamingTableCashierMovementsDto gamingTableCashierMovementsDto)
        {
            if (gamingTableCashierMovementsDto != null)
            {
                return new GamingTableCashierMovements
                {
                     cm_cage_currency_type = gamingTableCashierMovementsDto.CageCurrencyType,
                     cm_currency_iso_code = gamingTableCashierMovementsDto.CurrencyIsoCode,
                     amount = gamingTableCashierMovementsDto.Amount
                };
            }

            return null;
        }

        /// <summary>
        /// Map
        /// </summary>
        /// <param name="gamingTableCashierMovementsModel"></param>
        /// <returns></returns>
        public IEnumerable<GamingTableCashierMovementsDto> Map(IEnumerable<GamingTableCashierMovements> gamingTableCashierMovementsModel)
        {
            // The result list exists before the null check, so a null source returns an empty
            // list. A source of two rows where one is null gives two entries, one of them null.
            var gamingTableCashierMovementsDtos = new List<GamingTableCashierMovementsDto>();

            if (gamingTableCashierMovementsModel != null)
            {
                // Each item's static type is GamingTableCashierMovements, so Map(item) binds to
                // the model-to-DTO overload.
                foreach (var item in gamingTableCashierMovementsModel)
                {
                    gamingTableCashierMovementsDtos.Add(Map(item));
                }
            }

            return gamingTableCashierMovementsDtos;
        }
    }
}
