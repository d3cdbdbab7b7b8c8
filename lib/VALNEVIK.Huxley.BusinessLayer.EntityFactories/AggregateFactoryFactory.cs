/*
 * Builds one AggregateFactory for every concrete, non-generic class in EntityBase's assembly that
 * derives from EntityBase, and shares that one static list across every instance.
 * GetAggregateFactory<T> asks each of these factories in turn whether its class can stand in for
 * T, without throwing on a miss. It then wraps the first class found in a typed factory that
 * creates new instances of it with Activator.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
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

        /// <summary>
        /// The factory of the entity class that implements T.
        /// </summary>
        public IAggregateFactory<T> GetAggregateFactory<T>() where T : class
        {
            // The order follows the assembly's type listing, so when several entity classes
            // implement T, the first one listed wins. If none does, the next step throws.
            var itemType = Factories.Select(f => f.GetItemType(typeof(T), false)).FirstOrDefault(t => t != null);
            if (itemType == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.CriticalServiceCreatingFailed, "No entity implements " + typeof(T));
            }
            return new AggregateFactory<T>(itemType);
        }
    }
}
