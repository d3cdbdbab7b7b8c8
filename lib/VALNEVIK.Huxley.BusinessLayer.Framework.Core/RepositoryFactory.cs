using System;
using System.Collections.Concurrent;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// Finds the repository for an entity interface: the class of this assembly that implements IRepository of it.
    /// </summary>
    public class RepositoryFactory
    {
        private static readonly ConcurrentDictionary<Type, Type> RepositoryTypes = new ConcurrentDictionary<Type, Type>();

        public IRepository<T> GetRepository<T>()
        {
            var type = RepositoryTypes.GetOrAdd(typeof(T), t => typeof(RepositoryFactory).Assembly.GetTypes()
                .FirstOrDefault(c => c.IsClass && !c.IsAbstract && typeof(IRepository<T>).IsAssignableFrom(c)));
            if (type == null)
            {
                throw new InvalidOperationException("No repository for " + typeof(T).FullName);
            }
            return (IRepository<T>)Activator.CreateInstance(type);
        }
    }
}
