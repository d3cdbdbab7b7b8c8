/*
 * Base class for services that check domain objects and aggregates against business rules, through
 * validation managers registered by type. Each validation entry point finds a manager for the
 * entity's runtime type, opens a summary data session unless one is given, and returns the
 * manager's results. A missing manager turns into a DomainObjectValidationManagerNotFound error.
 * Rule descriptors for a type are built from the managers' rules and kept in a static cache shared
 * by every subclass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using IValidator = VALNEVIK.Huxley.API.Services.Core.IValidator;

namespace VALNEVIK.Huxley.Services.Core
{
	/// <summary>
	/// The attribute is inherited, so the reflection scan in BusinessRulesProvider finds every
	/// subclass.
	/// </summary>
	[HasBusinessRules]
	public abstract class ValidatingService : Service, IValidator, ISAPIAggregateValidatingService, IAggregateValidator
	{
        /// <summary>
        /// Filled by subclasses. Keys are entity types or interfaces, and GetValidationManager
        /// matches them against an entity's runtime type.
        /// </summary>
        private readonly Dictionary<Type, IValidationManager> _validationManagers = new Dictionary<Type, IValidationManager>();
        /// <summary>
        /// Static and keyed only by type, so the first service to build descriptors for a type sets
        /// the cached result for every service instance and subclass.
        /// </summary>
        private static ConcurrentDictionary<Type, IEnumerable<IBusinessRuleDescriptor>> _cache = new ConcurrentDictionary<Type, IEnumerable<IBusinessRuleDescriptor>>();

        protected ValidatingService(ICompanyFile cf) : base(cf)
        {
        }

        public Dictionary<Type, IValidationManager> ValidationManagers
        {
            get { return _validationManagers; }
        }

        /// <summary>
        /// Aggregate roots are checked before plain domain objects. An entity that is both is
        /// validated as an aggregate.
        /// </summary>
        public virtual IEnumerable<IValidationResult> Validate(object entity)
        {
            if (entity == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var entityType = entity.GetType();
            if (typeof(IAggregateRoot).IsAssignableFrom(entityType))
            {
                return ValidateAggregate((IAggregateRoot) entity);
            }

            if (typeof(IDomainObject).IsAssignableFrom(entityType))
            {
                return ValidateDomainObject((IDomainObject) entity);
            }

            throw new HuxleyApplicationException(ExceptionCodes.ArgumentOutOfRange, "Type is not IDomainObject");
        }
      
        protected IEnumerable<IValidationResult> ValidateDomainObject(IDomainObject domainObject)
        {
            try
            {
                // The session is opened read-only (false) and disposed as soon as the manager
                // returns.
                using (var session = CompanyFile.GetSummaryDataSession(false))
                {
                    return GetValidationManager(domainObject.GetType()).ValidateObject(domainObject, session, null);
                }
            }
            catch (KeyNotFoundException e)
            {
                throw new HuxleyApplicationException(ExceptionCodes.DomainObjectValidationManagerNotFound, e);
            }
        }

        /// <summary>
        /// Opens and disposes its own session; use the overload that takes a session to reuse an
        /// open one.
        /// </summary>
        public virtual IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(false))
            {
                return ValidateAggregate(ds, entity);
            }
        }

        /// <summary>
        /// The caller owns ds, and this overload does not dispose it.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity)
        {
            if (entity is null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            try
            {
                return GetValidationManager(entity.GetType()).ValidateObject(entity, ds, null);
            }
            catch (KeyNotFoundException e)
            {
                throw new HuxleyApplicationException(ExceptionCodes.DomainObjectValidationManagerNotFound, e);
            }
        }

        /// <summary>
        /// Only domain objects can be validated by property; any other type throws
        /// ArgumentOutOfRange.
        /// </summary>
        public virtual IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            if (entity == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var entityType = entity.GetType();
            //I think not going to be interested in IDataObject because they don't have "business rules" as such
            if (!typeof (IDomainObject).IsAssignableFrom(entityType))
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentOutOfRange, "Type is not IDomainObject");
            }
            return ValidateDomainProperty((IDomainObject) entity, propertyName);
        }

        /// <summary>
        /// Results for each named property are joined in the order of propertyNames, with Success
        /// results removed. An empty name list gives an empty result.
        /// </summary>
        public virtual IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var resultList = new List<IValidationResult>();
            
            if (entity == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentNull);
            }

            var entityType = entity.GetType();
            //I think not going to be interested in IDataObject because they don't have "business rules" as such
            if (!typeof (IDomainObject).IsAssignableFrom(entityType))
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentOutOfRange, "Type is not IDomainObject");
            }

            var domainObject = (IDomainObject) entity;
            foreach (var propertyName in propertyNames)
            {
                //Don't want to return successes - just throw away successes after validation, as MRE validation will return them as successes.
                var validationResult = ValidateDomainProperty(domainObject, propertyName).Where(r => r.Code != ValidationResultCodes.Success);
                resultList.AddRange(validationResult);
            }

            return resultList;
        }

        protected IEnumerable<IValidationResult> ValidateDomainProperty(IDomainObject domainObject, string propertyName)
        {
            try
            {
                using (var session = CompanyFile.GetSummaryDataSession(false))
                {
                    return GetValidationManager(domainObject.GetType()).ValidateProperty(domainObject, propertyName, session, null);
                }
            }
            catch (KeyNotFoundException e)
            {
                throw new HuxleyApplicationException(ExceptionCodes.DomainObjectValidationManagerNotFound, e);
            }
        }

        /// <summary>
        /// A second call for the same type returns the cached list without asking any manager
        /// again.
        /// </summary>
        public virtual IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            IEnumerable<IBusinessRuleDescriptor> descriptors;
            if (_cache.TryGetValue(t, out descriptors)) return descriptors;
            try
            {
                var descriptorList = new List<IBusinessRuleDescriptor>();
                // For an aggregate root the rules of every registered manager are gathered, not
                // just those of t. Each descriptor is tagged with its manager's key type. Example:
                // with managers for Invoice and InvoiceLine, asking for Invoice gives descriptors
                // for both types.
                if (typeof(IAggregateRoot).IsAssignableFrom(t))
                {
                    foreach (var validationManagerType in this.ValidationManagers.Keys)
                        descriptorList.AddRange(CreateDescriptors(validationManagerType, this.GetValidationManager(validationManagerType).Rules));
                }
                else
                    descriptorList.AddRange(CreateDescriptors(t, this.GetValidationManager(t).Rules));

                //Thread safe without locking based on our access patterns
                _cache.TryAdd(t, descriptorList);
                // A missing manager throws before anything is cached, so a later call tries again.
                return descriptorList;
            }
            catch (KeyNotFoundException e)
            {
                throw new HuxleyApplicationException(ExceptionCodes.DomainObjectValidationManagerNotFound, e);
            }
        }

        /// <summary>
        /// The exact type is tried first, then the type's interfaces in the order GetInterfaces
        /// gives. The first registered interface wins, and the KeyNotFoundException is turned into
        /// a Huxley error by the callers.
        /// </summary>
        protected IValidationManager GetValidationManager(Type t)
        {
            if (this.ValidationManagers.ContainsKey(t)) return this.ValidationManagers[t];
            var interfaces = t.GetInterfaces();
            foreach (var interfaceType in interfaces)
            {
                if (this.ValidationManagers.ContainsKey(interfaceType)) return this.ValidationManagers[interfaceType];
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Makes one descriptor for each rule, in rule order, each tagged with t.
        /// </summary>
        private static IEnumerable<IBusinessRuleDescriptor> CreateDescriptors(Type t, IEnumerable<IBusinessRule> rules)
        {
            var descriptors = new List<IBusinessRuleDescriptor>();
            foreach (var r in rules)
            {
                var d = new BusinessRuleDescriptor(t, r);
                descriptors.Add(d);
            }
            return descriptors;
        }
    }
}
