using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BRASATEC.Extensions.Core
{
    public static class EnumerationExtensions
    {
        /// <summary>
        /// The [Description] text of the value, or its name when it has none.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// Each distinct value of the enumeration, in order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }
    }
}
