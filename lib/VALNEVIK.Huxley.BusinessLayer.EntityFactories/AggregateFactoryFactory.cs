using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.API.EntityFactories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.EntityFactories
{
    /// <summary>
    /// The aggregate factories of a product profile: one for each entity class of the business layer.
    /// </summary>
    public class AggregateFactoryFactory : IAggregateFactoryFactory
    {
        private static readonly List<IAggregateFactoryBase> Factories = typeof(EntityBase).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(EntityBase).IsAssignableFrom(t))
            .Select(t => (IAggregateFactoryBase)new AggregateFactory(t))
            .ToList();

        public AggregateFactoryFactory(IProductProfile productProfile)
        {
            ProductProfile = productProfile;
        }

        public IProductProfile ProductProfile { get; }

        public IEnumerable<IAggregateFactoryBase> GetAllFactories()
        {
            return Factories;
        }
    }
}
