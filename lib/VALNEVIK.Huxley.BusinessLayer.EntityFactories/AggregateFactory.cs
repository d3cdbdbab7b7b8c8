/*
 * Pairs one concrete entity class with lookups by interface. Asked for a service type, it answers
 * with its class when that class implements or derives from the type.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.EntityFactories
{
    /// <summary>
    /// Makes the items of one entity class.
    /// </summary>
    public class AggregateFactory : IAggregateFactoryBase
    {
        public AggregateFactory(Type itemType)
        {
            ItemType = itemType;
        }

        public Type ItemType { get; }

        public Type GetItemType(Type type, bool throwIfNotFound)
        {
            // A null type, or one the class cannot stand in for, falls through. For example, asked
            // for an interface the class implements, it returns the class.
            if (type != null && type.IsAssignableFrom(ItemType))
            {
                return ItemType;
            }
            // With throwIfNotFound false, a miss gives null, which callers skip.
            if (throwIfNotFound)
            {
                throw new HuxleyApplicationException(ExceptionCodes.CriticalServiceCreatingFailed, "No item of " + type);
            }
            return null;
        }
    }
}
