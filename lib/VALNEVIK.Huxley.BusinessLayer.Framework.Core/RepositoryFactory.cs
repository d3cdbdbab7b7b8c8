using System;
using System.Collections.Concurrent;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;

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

        /// <summary>
        /// Runs an action on every aspect of the kind T (each class that implements T: each part of the company file
        /// that has its share in the work), in the unit of work; an aspect registered for another product profile
        /// is left out.
        /// </summary>
        public static void ProcessAspect<T>(IProductProfile profile, IUnitOfWork uow, Action<T, IUnitOfWork, object[]> action, params object[] args)
        {
            var aspects = typeof(RepositoryFactory).Assembly.GetTypes()
                .Where(c => c.IsClass && !c.IsAbstract && typeof(T).IsAssignableFrom(c) && c.GetConstructor(Type.EmptyTypes) != null)
                .Where(c => FitsProfile(c, profile))
                .OrderBy(c => c.FullName);
            foreach (var aspect in aspects)
            {
                action((T)Activator.CreateInstance(aspect), uow, args);
            }
        }

        private static bool FitsProfile(Type aspect, IProductProfile profile)
        {
            var registrations = aspect.GetCustomAttributes(typeof(RegisterProfiledTypeAttribute), false).Cast<RegisterProfiledTypeAttribute>().ToList();
            return profile == null || registrations.Count == 0
                || registrations.Any(r => r.ComplianceRegion == profile.ComplianceRegion || r.ComplianceRegion == ComplianceRegion.All || r.ComplianceRegion == ComplianceRegion.Undefined);
        }
    }
}
