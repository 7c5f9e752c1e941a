/*
 * Maps the rows of a DataTable onto new instances of T by pairing public properties with columns
 * of the same name. The pairs are found once per call and reused for every row. A property with no
 * matching column keeps its initial value, and a column with no matching property is ignored. A
 * private two-value holder class pairs each column with its property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Bralavia.Alarms.Application.DataAccessLayer.Services
{
    public class DataSetConverter : IDataSetConverter
    {
        public IList<T> Convert<T>(DataTable table) where T : class, new()
        {
            if (table == null)
            {
                throw new Exception("DataSetConverter.Convert -> 'table is null' ");
            }
            var columnsNames = new List<Tuple<DataColumn, PropertyInfo>>();
            var properties = typeof(T).GetProperties();
            foreach (PropertyInfo objProperty in properties)
            {
                if (table.Columns.Contains(objProperty.Name))
                {
                    columnsNames.Add(new Tuple<DataColumn, PropertyInfo>(table.Columns[objProperty.Name], objProperty));
                }
            }

            var retObjects = new List<T>();

            foreach (DataRow dataRow in table.Rows)
            {
                if (dataRow == null)
                {
                    retObjects.Add(null);
                    continue;
                }

                var entity = new T();

                foreach (var item in columnsNames)
                {
                    var value = dataRow[item.Value1];

                    // DBNull is turned into null before assignment, so a nullable or
                    // reference-type property receives null instead of the DBNull object.
                    if (value is DBNull)
                    {
                        value = null;
                    }

                    // The column value is assigned as it is, with no conversion, so its type must
                    // fit the property; for example, a long column cannot fill an Int32 property.
                    item.Value2.SetValue(entity, value, null);
                }
                retObjects.Add(entity);
            }

            return retObjects;


        }

        private sealed class Tuple<T1, T2>
        {
            public Tuple()
            {
            }

            public Tuple(T1 value1, T2 value2)
            {
                this.Value1 = value1;
                this.Value2 = value2;
            }

            public T1 Value1 { get; set; }
            public T2 Value2 { get; set; }
        }
    }
}
