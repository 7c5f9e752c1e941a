/*
 * Checks that DataSetConverter.Convert turns each DataTable row into a GamingTableCashierMovements
 * object by matching column names to property names, and that it throws for a null table.
 */
using System;
using System.Data;
using Bralavia.Alarms.Application.DataAccessLayer.Model;
using Bralavia.Alarms.Application.DataAccessLayer.Services;
using Xunit;

namespace Bralavia.Alarms.Tests
{
    public class DataSetConverterTests
    {
        [Fact]
        public void ColumnsFillPropertiesOfTheSameNameAndDbNullReadsAsNull()
        {
            var table = new DataTable();
            table.Columns.Add("cm_currency_iso_code", typeof(string));
            table.Columns.Add("amount", typeof(decimal));
            // The test expects this extra column to be passed over without failing the conversion.
            table.Columns.Add("unmapped", typeof(int));
            table.Rows.Add("USD", 12.5m, 1);
            table.Rows.Add(DBNull.Value, -3m, 2);

            var rows = new DataSetConverter().Convert<GamingTableCashierMovements>(table);

            Assert.Equal(new[] { "USD", null }, new[] { rows[0].cm_currency_iso_code, rows[1].cm_currency_iso_code });
            Assert.Equal(new[] { 12.5m, -3m }, new[] { rows[0].amount, rows[1].amount });
            // No column carries cm_cage_currency_type, so it keeps the int default of 0.
            Assert.Equal(0, rows[0].cm_cage_currency_type);
            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // check.
            Assert.Throws<Exception>(() => new DataSetConverter().Convert<GamingTableCashierMovements>(null!));
        }
    }
}
