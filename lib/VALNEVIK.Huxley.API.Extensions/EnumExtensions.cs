using System;
using System.ComponentModel;
using System.Reflection;

namespace VALNEVIK.Huxley.API.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's [Description], or the member's name when it has none.
        /// </summary>
        public static string GetEnumDescription(this System.Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : value.ToString();
        }
    }
}
