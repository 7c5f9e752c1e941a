/*
 * Builds JSON-like text by hand with a StringBuilder. A single object becomes {Name : 'value',
 * ...}, with each public property of T read by reflection and formatted with ToString. Typed lists
 * call that for each item and join the results with commas. Untyped sequences join the ToString of
 * each element with ", ". Each builder appends a separator after every entry and trims the last
 * one before the closing bracket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;

namespace Bralavia.Drawings.Application.Services.Extensions
{
    public static class ObjectBaseExtensions
    {
        /// <summary>
        /// Length of the ", " separator that follows each entry and is removed once after the last
        /// one.
        /// </summary>
        const Int32 SEPARATOR_LENGTH = 2;

        public static String ToJson<T>(this IList<T> data) where T : class,new()
        {
            var result = new StringBuilder();
            result.Append("[");

            if (data != null)
            {
                foreach (var itemData in data)
                {
                    // Items are separated by commas, so two items give "[{...},{...}]". An item of a
                    // subclass is written with the properties of T; a null item is written as null.
                    result.Append(itemData == null ? "null" : ToJson(itemData));
                    result.Append(",");
                }

                // Removes the comma after the last item; an empty list stays "[]".
                if (result.Length > 1)
                {
                    result.Remove(result.Length - 1, 1);
                }
            }

            result.Append("]");

            return result.ToString();
        }

        public static String ToJson<T>(T objectToJson) where T : class,new()
        {
            var result = new StringBuilder();
            result.Append("{");

            // The static type T decides which properties are read, and properties whose value is
            // null are skipped entirely.
            var properties = typeof(T).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                var objValue = property.GetValue(objectToJson, null);
                if (objValue != null)
                {
                    result.Append(String.Format("{0} : '{1}', ",
                        property.Name, objValue));
                }
            }

            // With A = 1 and B = "x" the text is "{A : '1', B : 'x', ", and dropping two
            // characters leaves "{A : '1', B : 'x'" before the brace. With no non-null property
            // only "{" is present, so nothing is removed and the result is "{}".
            if (result.Length > 1)
            {
                result.Remove(result.Length - SEPARATOR_LENGTH, SEPARATOR_LENGTH);
            }
            result.Append("}");

            return result.ToString();
        }

        public static String ToJson(this IEnumerable list)
        {
            var result = new StringBuilder();
            result.Append("[");

            if (list != null)
            {
                foreach (var row in list)
                {
                    result.Append(row.ToString() + ", ");
                }

                // A null or empty sequence leaves only "[" here, so the result is "[]".
                if (result.Length > 1)
                {
                    result.Remove(result.Length - SEPARATOR_LENGTH, SEPARATOR_LENGTH);
                }
            }
            result.Append("]");

            return result.ToString();
        }
    }
}
