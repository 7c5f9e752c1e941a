/*
 * Checks that ToStringList renders a list as bracketed, comma-separated objects of name : 'value'
 * pairs.
 */
using System.Collections.Generic;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Alarms.Application.Services.Extensions;
using Xunit;

namespace Bralavia.Alarms.Tests
{
    public class ObjectBaseExtensionsTests
    {
        /// <summary>
        /// Adds no members; it only makes the item's runtime type differ from the list's element
        /// type.
        /// </summary>
        private class TableMovement : GamingTableCashierMovements
        {
        }

        [Fact]
        public void ListItemsOfASubclassRenderWithTheListsType()
        {
            var movements = new List<GamingTableCashierMovements> { new TableMovement { cm_currency_iso_code = "USD", amount = 5 } };

            // The expected text lists the base class properties in order, and the unset
            // cm_cage_currency_type shows as 0.
            Assert.Equal("[{cm_cage_currency_type : '0', cm_currency_iso_code : 'USD', amount : '5'}]", movements.ToStringList());
        }
    }
}
