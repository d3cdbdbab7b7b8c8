using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Copies what a document and its lines hold to another kind of document (an order made from a template, a
    /// template from an order, an order from a quote): the properties of the same name and type, but not keys or
    /// child lists; a line becomes the line of the same kind on the other document.
    /// </summary>
    public static class EntityCopy
    {
        private static readonly string[] Keys = { "RecordID", "Id", "LineOrder" };

        public static void Properties(object source, object target, params string[] except)
        {
            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetSetMethod() == null || Keys.Contains(property.Name) || except.Contains(property.Name)
                    || property.GetIndexParameters().Length > 0
                    || (typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string))
                    || typeof(EntityBase).IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }
                var from = source.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (from != null && from.CanRead && property.PropertyType.IsAssignableFrom(from.PropertyType))
                {
                    property.SetValue(target, from.GetValue(source));
                }
            }
        }

        /// <summary>
        /// A new line of the target document's kind for the source line: the entity class whose name is the
        /// source's with its document kind replaced (SaleOrderItemLineTemplate to SaleOrderItemLine...); null
        /// when the target document has no such kind of line.
        /// </summary>
        public static T Line<T>(object sourceLine, string sourceKind, string targetKind, params string[] except)
            where T : class
        {
            var name = sourceLine.GetType().Name.Replace(sourceKind, targetKind);
            var type = typeof(EntityBase).Assembly.GetType(typeof(EntityBase).Namespace + "." + name);
            if (type == null || !typeof(T).IsAssignableFrom(type))
            {
                return null;
            }
            var line = (T)Activator.CreateInstance(type);
            Properties(sourceLine, line, except);
            return line;
        }
    }
}
