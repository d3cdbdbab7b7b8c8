using System.Reflection;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Reads the property that a rule names from the object under test.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The value of the public property (or a dotted path of properties) of the object; null when the object or
        /// a step of the path is null, or when there is no such property.
        /// </summary>
        public static object GetPropertyValue(object businessObject, string propertyName)
        {
            object value = businessObject;
            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }
            foreach (var name in propertyName.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                var property = FindProperty(value.GetType(), name);
                if (property == null)
                {
                    return null;
                }
                value = property.GetValue(value, null);
            }
            return value;
        }

        private static PropertyInfo FindProperty(System.Type type, string name)
        {
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                return property;
            }
            foreach (var face in type.GetInterfaces())
            {
                property = face.GetProperty(name);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
