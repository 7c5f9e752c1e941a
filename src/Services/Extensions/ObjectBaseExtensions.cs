namespace Bralavia.Alarms.Application.Services.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Reflection;
    using System.Linq;

    /// <summary>
    /// Object Base Extensions
    /// </summary>
    public static class ObjectBaseExtensions
    {
        /// <summary>
        /// Length of the ", " separator
        /// </summary>
        private const int SEPARATOR_LENGTH = 2;

        /// <summary>
        /// To String List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ToStringList<T>(this IList<T> data) where T : class, new()
        {
            // Builds a bracketed list of ToJson results separated by commas, so two items give
            // "[{...},{...}]".
            var stringValue = new StringBuilder();
            stringValue.Append("[");

            // A null list yields "[]" rather than throwing.
            if (data != null)
            {
                foreach (var item in data)
                {
                    // An item of a subclass is written with the properties of T; a null item is
                    // written as null.
                    stringValue.Append(item == null ? "null" : ToJson(item));
                    stringValue.Append(",");
                }

                // Drops the comma after the last item; an empty list stays "[]".
                if (stringValue.Length > 1)
                {
                    stringValue.Remove(stringValue.Length - 1, 1);
                }
            }

            stringValue.Append("]");

            return stringValue.ToString();
        }

        /// <summary>
        /// To Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectToJson"></param>
        /// <returns></returns>
        public static string ToJson<T>(T objectToJson) where T : class, new()
        {
            // Writes "Name : 'value'" pairs for public properties of the static type T, not the
            // runtime type, so subclass properties are left out.
            var stringValue = new StringBuilder();
            stringValue.Append("{");

            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                var content = property.GetValue(objectToJson, null);
                // Null properties are skipped entirely, so an object with all nulls gives "{}".
                if (content != null)
                {
                    stringValue.Append(string.Format("{0} : '{1}', ", property.Name, content));
                }
            }

            // Length above one means at least one pair was written; the last two characters are
            // the trailing ", " and are removed. With no pairs only "{" is present, so nothing is
            // removed.
            if (stringValue.Length > 1)
            {
                stringValue.Remove(stringValue.Length - SEPARATOR_LENGTH, SEPARATOR_LENGTH);
            }

            stringValue.Append("}");

            return stringValue.ToString();
        }

        /// <summary>
        /// To String Enumerable
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string ToStringEnumerable(this IEnumerable list)
        {
            // Joins item ToString values with ", " inside brackets, for example 1, 2 gives "[1,
            // 2]".
            StringBuilder stringValue = new StringBuilder();
            stringValue.Append("[");
            if (list != null)
            {
                foreach (object value in list)
                {
                    // A null element throws here.
                    stringValue.Append(value.ToString() + ", ");
                }

                // Only true once an item was appended, so an empty list gives "[]".
                if (stringValue.Length > 1)
                {
                    stringValue.Remove(stringValue.Length - SEPARATOR_LENGTH, SEPARATOR_LENGTH);
                }
            }

            stringValue.Append("]");

            return stringValue.ToString();
        }
    }
}
