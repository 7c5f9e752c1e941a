/*
 * Converts gaming-table cashier movement rows between the data-access model and its DTO. Single
 * items convert in either direction, but sequences convert only from models to DTOs.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.BusinessLayer.GamingTableAlarms.Dtos;
using Bralavia.Alarms.Application.DataAccessLayer.Model;

namespace Bralavia.Drawings.Application.BusinessLayer.Mappers.Interfaces
{
    public interface IGamingTableAlarmsMapper
    {
        GamingTableCashierMovementsDto Map(GamingTableCashierMovements gamingTableCashierMovementsModel);

        GamingTableCashierMovements Map(GamingTableCashierMovementsDto gamingTableCashierMovementsDto);

        IEnumerable<GamingTableCashierMovementsDto> Map(IEnumerable<GamingTableCashierMovements> gamingTableCashierMovementsModel);
    }
}
