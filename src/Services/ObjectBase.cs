/*
 * Gives derived types a ToString that renders their public properties as a brace-enclosed list of
 * name : 'value' pairs. Properties that are null are skipped. A nested IObjectBase value uses its
 * own ToString, and other non-string sequences go through the ToJson extension. A property whose
 * type's namespace ends in .CoreFramework is replaced with a fixed placeholder.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Bralavia.Drawings.Application.Services.Extensions;
using Bralavia.Drawings.Application.Services.Interfaces;

namespace Bralavia.Alarms.Application.Services
{
    public abstract class ObjectBase<T> : IObjectBase
    {
        /// <summary>
        /// Length of the trailing ", " written after each property, which is stripped once after
        /// the loop.
        /// </summary>
        private const int SEPARATOR_LENGTH = 2;

        public override string ToString()
        {
            // ChangeType returns the instance as is when its runtime type is exactly T. For any
            // other type that does not implement IConvertible it throws InvalidCastException.
            return ToJson((T)Convert.ChangeType(this, typeof(T)));
        }

        protected virtual string ToJson(T objectToJson)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("{");
            // Only T's public properties are read, so properties added by a further derived type
            // are not listed.
            foreach (var propInfo in typeof(T).GetProperties())
            {
                var value = propInfo.GetValue(objectToJson, null);
                if (value != null)
                {
                    var isTypeIObject = value as IObjectBase;
                    if (isTypeIObject != null)
                    {
                        value = isTypeIObject.ToString();
                    }

                    IEnumerable values = null;
                    if (value is IEnumerable)
                    { 
                        values = value as IEnumerable;
                    }

                    if ((values != null) && (propInfo.PropertyType != typeof(string)) && (isTypeIObject == null))
                    {
                        value = values.ToJson();
                    }

                    // Checked last, so this placeholder overrides any conversion made above.
                    if (propInfo.PropertyType.Namespace.EndsWith(".CoreFramework"))
                    {
                        value = "non-serializable";
                    }

                    stringBuilder.Append($"{propInfo.Name} : '{value}', ");
                }
            }
            // When no property was written the builder holds only "{", so nothing is trimmed and
            // the result is "{}".
            if (stringBuilder.Length > 1)
            {
                stringBuilder.Remove(stringBuilder.Length - SEPARATOR_LENGTH, SEPARATOR_LENGTH);
            }
            stringBuilder.Append("}");
            return stringBuilder.ToString();
        }
    }
}
