using System;
using System.Collections.Generic;
using System.Globalization;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The other half of the batch read: an entity made from a row of its query.
    /// </summary>
    internal abstract partial class BatchSelectGetItemsBase<TAggregateRoot, TSapi, TKey>
    {
        /// <summary>
        /// A new entity of the type with each column of the row set on the property of the same name (the
        /// column's value converted to the property's type; an enum from its number). The entity keeps the values
        /// it was read with, as one read by a query does.
        /// </summary>
        protected TAggregateRoot CreateFromDynamic(Type entityType, object row)
        {
            var entity = Activator.CreateInstance(entityType);
            foreach (var column in (IDictionary<string, object>)row)
            {
                var property = entityType.GetProperty(column.Key);
                if (property == null || !property.CanWrite || column.Value == null || column.Value is DBNull)
                {
                    continue;
                }
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = type.IsInstanceOfType(column.Value) ? column.Value
                    : type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(column.Value, CultureInfo.InvariantCulture))
                    : Convert.ChangeType(column.Value, type, CultureInfo.InvariantCulture);
                property.SetValue(entity, value);
            }
            (entity as IOriginalValueTracking)?.AcceptOriginalValues();
            return (TAggregateRoot)entity;
        }
    }
}
