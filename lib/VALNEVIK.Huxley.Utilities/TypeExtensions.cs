using System;
using System.Linq;
using System.Reflection;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Reflection over a type and, for an interface, the interfaces it inherits.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// The public instance property of the name, looked for on the type and then on each interface it
        /// inherits (Type.GetProperty does not look there); null when there is none.
        /// </summary>
        public static PropertyInfo GetProperty2(this Type type, string name)
        {
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null || !type.IsInterface)
            {
                return property;
            }
            return type.GetInterfaces()
                .Select(i => i.GetProperty(name, BindingFlags.Public | BindingFlags.Instance))
                .FirstOrDefault(p => p != null);
        }
    }
}
