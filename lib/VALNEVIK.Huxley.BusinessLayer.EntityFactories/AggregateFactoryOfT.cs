using System;
using VALNEVIK.Huxley.BusinessLayer.API.EntityFactories;

namespace VALNEVIK.Huxley.BusinessLayer.EntityFactories
{
    /// <summary>
    /// Makes new entities of the class that implements T.
    /// </summary>
    public class AggregateFactory<T> : IAggregateFactory<T> where T : class
    {
        private readonly Type _itemType;

        public AggregateFactory(Type itemType)
        {
            _itemType = itemType;
        }

        public T GetNewItem()
        {
            return (T)Activator.CreateInstance(_itemType);
        }
    }
}
