using System;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// Makes the items of an aggregate: knows the class that stands for an entity interface.
    /// </summary>
    public interface IAggregateFactoryBase
    {
        /// <summary>
        /// The class of this factory's items that implements the given type, or null (or an exception when
        /// throwIfNotFound) when it makes none.
        /// </summary>
        Type GetItemType(Type type, bool throwIfNotFound);
    }
}
