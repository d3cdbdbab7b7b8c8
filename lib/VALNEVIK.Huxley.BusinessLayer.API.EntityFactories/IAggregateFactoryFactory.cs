using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.EntityFactories
{
    /// <summary>
    /// The aggregate factories of a product profile.
    /// </summary>
    public interface IAggregateFactoryFactory
    {
        IEnumerable<IAggregateFactoryBase> GetAllFactories();

        IAggregateFactory<T> GetAggregateFactory<T>() where T : class;
    }
}
