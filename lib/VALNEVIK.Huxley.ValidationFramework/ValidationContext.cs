/*
 * Caches everything the rules of one validation run may ask for more than once, so repeated checks
 * cost one read. GetObjectById reads an entity through its business service when the application
 * can create one, and otherwise looks it up directly. Each answer, null included, is kept under
 * the requested type and id, together with whether it was found. ItemExists answers from that
 * record first, and the two Inject methods let a caller fill it in before the rules run. Services,
 * preferences, the account tree and default accounts are fetched on first use and kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The shared state of one validation run on a company file: objects read once by type and id (and whether
    /// they exist), the services created, and values the rules cache under a key.
    /// </summary>
    public class ValidationContext : IValidationContext
    {
        /// <summary>
        /// Keyed by the type asked for, not the object's class. An entity asked for as two
        /// different interfaces is therefore read twice unless it was injected. A stored null means
        /// the lookup found nothing.
        /// </summary>
        private readonly Dictionary<Tuple<Type, int>, object> _objects = new Dictionary<Tuple<Type, int>, object>();
        /// <summary>
        /// Can hold an entry that has no object in _objects, set by InjectObjectExistsIntoContext.
        /// </summary>
        private readonly Dictionary<Tuple<Type, int>, bool> _exists = new Dictionary<Tuple<Type, int>, bool>();
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        /// <summary>
        /// Keys are shared by all rules of the run, so equal keys overwrite each other.
        /// </summary>
        private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

        public ValidationContext(IIntCompanyFile companyFile)
        {
            CompanyFile = companyFile;
        }

        public IIntCompanyFile CompanyFile { get; }

        public IApplication Application => CompanyFile?.Application;

        public bool IgnoreWarnings { get; set; }

        private IIntCompanyPreferences _preferences;
        private IAccountingProperties _accountingProperties;
        private List<IDefaultAccountSetting> _defaultAccounts;

        /// <summary>
        /// Because ?? only keeps a non-null value, a null result is fetched again on every access.
        /// </summary>
        public IIntCompanyPreferences Preferences => _preferences ?? (_preferences = (IIntCompanyPreferences)GetService<ICompanyPreferencesService>().GetPreferences());

        public IAccountingProperties AccountingProperties => _accountingProperties ?? (_accountingProperties = CompanyFile.AccountingProperties);

        private IUserPreferences _userPreferences;
        private List<IAccountTreeNodeSummary> _accountTreeSummary;

        public IUserPreferences UserPreferences
        {
            get
            {
                // Only an ISAPICompanyFile with a current user gets preferences. Otherwise null is
                // returned, and the lookup is tried again on the next access.
                var user = (CompanyFile as ISAPICompanyFile)?.CurrentUser;
                if (_userPreferences == null && user != null)
                {
                    _userPreferences = GetService<IUserPreferencesService>().GetPreferences(user.Id);
                }
                return _userPreferences;
            }
        }

        public IEnumerable<IAccountTreeNodeSummary> AccountTreeSummary
        {
            get
            {
                if (_accountTreeSummary == null)
                {
                    // Throws InvalidCastException for a company file that is not an
                    // ISAPICompanyFile.
                    var companyFile = (ISAPICompanyFile)CompanyFile;
                    using (var uow = companyFile.GetNewUnitOfWork(true))
                    {
                        var accounts = (IAccountRepository)companyFile.RepositoryFactory.GetRepository<ISAPIAccount>();
                        // ToList runs the query while the unit of work is open; a lazy sequence
                        // would be read only after it is disposed.
                        _accountTreeSummary = accounts.GetAccountTreeSummary(uow).ToList();
                    }
                }
                return _accountTreeSummary;
            }
        }

        public IEnumerable<IDefaultAccountSetting> DefaultAccounts =>
            _defaultAccounts ?? (_defaultAccounts = new List<IDefaultAccountSetting>(GetService<IDefaultAccountSettingsService>().GetDefaultAccounts()));

        public TEntity GetObjectById<TService, TEntity>(IDataSession dataSession, int id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot
        {
            var key = Tuple.Create(typeof(TEntity), id);
            if (_objects.TryGetValue(key, out var known))
            {
                return (TEntity)known;
            }
            // The order of choice: a SAPI service with a session reads inside that session, and
            // any other service reads on its own. The entity is found directly only when no
            // service can be created.
            var entity = TryGetService<TService>(out var service)
                ? service is ISAPIBusinessObjectService<TEntity> sapiService && dataSession != null
                    ? sapiService.GetItemById(dataSession, id)
                    : service.GetItemById(id)
                : Find<TEntity>(dataSession, id);
            // Stored even when null, so a missing entity is not looked up again in this run.
            _objects[key] = entity;
            _exists[key] = entity != null;
            return entity;
        }

        public TEntity GetObjectById<TService, TEntity>(IDataSession dataSession, int? id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot
        {
            return id.HasValue ? GetObjectById<TService, TEntity>(dataSession, id.Value) : null;
        }

        public bool ItemExists<TService, TEntity>(IDataSession dataSession, int id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot
        {
            var key = Tuple.Create(typeof(TEntity), id);
            // After InjectObjectExistsIntoContext<TEntity>(5, false), ItemExists for id 5 returns
            // false without a read.
            if (_exists.TryGetValue(key, out var exists))
            {
                return exists;
            }
            return GetObjectById<TService, TEntity>(dataSession, id) != null;
        }

        public T GetService<T>()
        {
            // A failed creation is not stored, so it is tried again on every call. Without a
            // company file, Application is null and this throws NullReferenceException.
            if (!_services.TryGetValue(typeof(T), out var service))
            {
                service = Application.CreateService<T>(CompanyFile);
                _services[typeof(T)] = service;
            }
            return (T)service;
        }

        /// <summary>
        /// The service, when the application hands one out for this company file's profile.
        /// </summary>
        private bool TryGetService<T>(out T service)
        {
            // Only InvalidOperationException counts as no service; any other exception reaches the
            // caller.
            try
            {
                service = GetService<T>();
                return true;
            }
            catch (InvalidOperationException)
            {
                service = default(T);
                return false;
            }
        }

        /// <summary>
        /// Without a service, the stored entity of the class that implements TEntity, read in the session.
        /// </summary>
        private TEntity Find<TEntity>(IDataSession dataSession, int id) where TEntity : class
        {
            // The first concrete EntityBase subclass that implements TEntity is used, in GetTypes
            // order. No match gives null.
            var entityType = typeof(EntityBase).Assembly.GetTypes()
                .FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(EntityBase).IsAssignableFrom(t) && typeof(TEntity).IsAssignableFrom(t));
            if (entityType == null)
            {
                return null;
            }
            // Any other session, or none, opens a unit of work that is disposed before the entity
            // is returned.
            if (dataSession is HuxleyDataContext context)
            {
                return (TEntity)context.Find(entityType, id);
            }
            using (var session = (HuxleyDataContext)((ISAPICompanyFile)CompanyFile).GetNewUnitOfWork(true))
            {
                return (TEntity)session.Find(entityType, id);
            }
        }

        public bool TryGetFromCache(string key, out object value)
        {
            return _cache.TryGetValue(key, out value);
        }

        public bool TryGetFromCache<T>(string key, out T value)
        {
            // A missing key, a stored null and a value of another type all give false and
            // default(T).
            if (_cache.TryGetValue(key, out var cached) && cached is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }

        public void SaveInCache(string key, object value)
        {
            _cache[key] = value;
        }

        /// <summary>
        /// Makes an object already at hand the answer to GetObjectById for each entity interface it implements.
        /// </summary>
        public void InjectObjectIntoContext(object entity)
        {
            // Needs a public Id property whose value is an int; a nullable int with a value also
            // boxes to int. A null entity, no Id or a null Id does nothing.
            var idProperty = entity?.GetType().GetProperty("Id");
            if (idProperty == null || !(idProperty.GetValue(entity) is int id))
            {
                return;
            }
            // Only interfaces deriving from IAggregateRoot are keyed, so asking with the concrete
            // class as TEntity still reads.
            foreach (var face in entity.GetType().GetInterfaces())
            {
                if (typeof(IAggregateRoot).IsAssignableFrom(face))
                {
                    _objects[Tuple.Create(face, id)] = entity;
                    _exists[Tuple.Create(face, id)] = true;
                }
            }
        }

        public void InjectObjectExistsIntoContext<TEntity>(int id, bool exists)
        {
            // GetObjectById still reads the entity; only ItemExists answers from this flag.
            _exists[Tuple.Create(typeof(TEntity), id)] = exists;
        }
    }
}
