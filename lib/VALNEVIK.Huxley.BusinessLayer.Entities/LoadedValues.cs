using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The property values an entity had when it was read from the company file, so that a service or a rule
    /// can ask whether a property has been changed since (IsPropertyDirty). An entity never read (a new one)
    /// has no changed property.
    /// </summary>
    public static class LoadedValues
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> Values =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static void Remember(object entity)
        {
            var values = new Dictionary<string, object>();
            foreach (var property in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && property.CanRead)
                {
                    values[property.Name] = ValueOf(property.GetValue(entity));
                }
            }
            Values.AddOrUpdate(entity, values);
        }

        public static bool IsDirty(object entity, string propertyName)
        {
            Dictionary<string, object> values;
            if (entity == null || !Values.TryGetValue(entity, out values) || !values.ContainsKey(propertyName))
            {
                return false;
            }
            var property = entity.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property != null && !Equals(values[propertyName], ValueOf(property.GetValue(entity)));
        }

        /// <summary>The remembered value of the property (null when the entity was not read or has no such property).</summary>
        public static object Loaded(object entity, string propertyName)
        {
            Dictionary<string, object> values;
            object value;
            return entity != null && Values.TryGetValue(entity, out values) && values.TryGetValue(propertyName, out value) ? value : null;
        }

        /// <summary>A comparable value: an amount's value; a collection's items, each by its record id and amount.</summary>
        private static object ValueOf(object value)
        {
            var amount = value as IMutableAmount;
            if (amount != null)
            {
                return amount.Value;
            }
            if (value is string || !(value is IEnumerable))
            {
                return value;
            }
            return string.Join(";", ((IEnumerable)value).Cast<object>().Select(item =>
                (item is EntityBase ? ((EntityBase)item).RecordID.ToString() : item?.ToString()) + ":" +
                (item is IAmountsLine ? ((IAmountsLine)item).Amount.Value.ToString() : string.Empty)));
        }
    }
}
