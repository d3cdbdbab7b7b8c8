using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using ExceptionCodes = VALNEVIK.Huxley.API.ExceptionCodes;
using ProductCode = VALNEVIK.Huxley.API.Configuration.ProductCode;
using ValidationContext = VALNEVIK.Huxley.ValidationFramework.ValidationContext;
using CommonExceptionCodes = VALNEVIK.Huxley.VersionIndependent.ExceptionCodes;

namespace VALNEVIK.Huxley.Services.Validation;

/// <summary>
/// Registered as the IValidationService for the Huxley product in the AU compliance region.
/// </summary>
[RegisterProfiledType(typeof(IValidationService), ProductCode.Huxley, ComplianceRegion.AU)]
public class ValidationService : Service, ISAPIValidationService
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Shared across all instances and company files; keyed only by entity type, so an entry never
    /// changes once added.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Type[]> _cacheValidationInterfaces = new();
    /// <summary>
    /// Keyed only by type, not by company file: the first company file to ask for a type decides
    /// the cached rules for every later caller.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, IEnumerable<IBusinessRuleDescriptor>> _cache = new();
    /// <summary>
    /// Holds interface-type rule lookups, keyed the same way as _cache.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, IEnumerable<IBusinessRuleDescriptor>> _interfaceCache = new();
    private static ValidationManagerFactory _validationManagerFactory;
    private static AggregateValidatorFactory _aggregateValidatorFactory;


    public ValidationService(ICompanyFile cf) : base(cf)
    {
    }

    /// <summary>
    /// This constructor replaces the static factories for every instance in the AppDomain, not just
    /// this one, because both fields are static.
    /// </summary>
    internal ValidationService(ICompanyFile cf, AggregateValidatorFactory aggregateValidatorFactory,
        ValidationManagerFactory validationManagerFactory) : base(cf)
    {
        _validationManagerFactory = validationManagerFactory;
        _aggregateValidatorFactory = aggregateValidatorFactory;
    }

    #region Implementation of ISAPIValidator

    /// <summary>
    ///     Validate domain object and return a collection of validation results.
    /// </summary>
    /// <param name="entity">Domain object which needs to be validated.</param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> Validate(object entity)
    {
        if (entity == null)
        {
            throw new HuxleyApplicationException(ExceptionCodes.NullArgument);
        }

        Type entityType = entity.GetType();
        // Aggregate roots are checked first, so an entity that is both an aggregate root and a
        // domain object gets the whole-aggregate path.
        if (typeof(IAggregateRoot).IsAssignableFrom(entityType))
        {
            return ValidateAggregate((IAggregateRoot)entity);
        }

        if (typeof(IDomainObject).IsAssignableFrom(entityType))
        {
            return ValidateDomainObject((IDomainObject)entity);
        }

        throw new HuxleyApplicationException(ExceptionCodes.InvalidType, "Type is not IDomainObject");
    }

    private IEnumerable<IValidationResult> ValidateDomainObject(IDomainObject entity)
    {
        using IDataSession dataSession = ((IIntCompanyFile)CompanyFile).GetNewDataSession();
        // This invocation is kept within the generic validation process
        IValidationContext validationContext = GetValidationContext(dataSession);
        // This validation method is called directly with a properly populated validation context.
        return Validate(entity, CompanyFile, dataSession, validationContext);
    }

    internal virtual IValidationContext GetValidationContext(IDataSession dataSession)
    {
        /*
          This is a way to pass around validation content from the entry point, 
          right though to the child validations with in the validation manager
           
           This is achieved by storing the State within the shared IDataSession's memoizer 
        */
        IValidationContext validationContext = dataSession.Memoizer.GetProperty<IValidationContext>();
        if (validationContext == null)
        {
            validationContext = new ValidationContext((IIntCompanyFile)CompanyFile);
        }

        return validationContext;
    }


    /// <summary>
    ///     Validate domain object and return a collection of validation results.
    /// </summary>
    /// <param name="entity">Domain object which needs to be validated.</param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity)
    {
        if (entity == null)
        {
            throw new HuxleyApplicationException(ExceptionCodes.NullArgument);
        }

        using IUnitOfWork uow = CompanyFile.GetSummaryDataSession();
        return ValidateAggregate(entity, CompanyFile, uow);
    }

    /// <summary>
    ///     Validate domain object and return a collection of validation results.
    /// </summary>
    /// <param name="ds">The dataSession in which the validation will happen in.</param>
    /// <param name="entity">Domain object which needs to be validated.</param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity)
    {
        return ValidateAggregate(ds, entity, null);
    }

    /// <summary>
    ///     Validate domain object and return a collection of validation results.
    /// </summary>
    /// <param name="ds">The dataSession in which the validation will happen in.</param>
    /// <param name="entity">Domain object which needs to be validated.</param>
    /// <param name="context"></param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity,
        IValidationContext context = null)
    {
        if (entity == null)
        {
            throw new HuxleyApplicationException(ExceptionCodes.NullArgument);
        }

        return ValidateAggregate(entity, CompanyFile, ds, context);
    }

    /// <summary>
    ///     Validate both entity and child object.
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="companyFile"></param>
    /// <param name="dataSession"></param>
    /// <param name="context"></param>
    /// <returns>A list of validation results.</returns>
    private static IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, ICompanyFile companyFile,
        IDataSession dataSession, IValidationContext context = null)
    {
        // Precedence: an explicit context wins, then one stored in the session's memoizer, then a
        // fresh context for this company file.
        context ??= dataSession.Memoizer.GetProperty<IValidationContext>();

        context ??= new ValidationContext(companyFile as IIntCompanyFile);

        // The factory returns null when no validator is registered for any of the entity's
        // interfaces.
        ISAPIAggregateValidator validator = GetAggregateValidator(entity, companyFile);
        if (validator == null)
        {
            return new ValidationService(companyFile).Validate(entity, companyFile, dataSession, context);
        }

        // Validators that accept a context receive the shared one; plain validators are called
        // without it and cannot see it.
        if (validator is ISAPIAggregateValidatorWithContext validatorWithContext)
        {
            return validatorWithContext.ValidateAggregate(entity, dataSession, context);
        }

        return validator.ValidateAggregate(entity, dataSession);
    }

    private static ISAPIAggregateValidator GetAggregateValidator(IAggregateRoot entity, ICompanyFile companyFile)
    {
        return _aggregateValidatorFactory.GetAggregateValidator(entity, companyFile);
    }

    /// <summary>
    /// The close-a-year flag is passed on to the factory, which may pick a different manager for
    /// the same interface.
    /// </summary>
    private IEnumerable<IValidationManager> GetValidationManagers(object entity, bool isCloseAYearPairollFlow = false)
    {
        return GetValidationManagers(entity.GetType(), CompanyFile, isCloseAYearPairollFlow);
    }

    private static IEnumerable<IValidationManager> GetValidationManagers(Type type, ISAPICompanyFile companyFile,
        bool isCloseAYearPairollFlow = false)
    {
        List<IValidationManager> validationManagers = new List<IValidationManager>();

        // See if interfaces are cached for this type, otherwise cache them
        if (!_cacheValidationInterfaces.TryGetValue(type, out Type[] interfaces))
        {
            // Interfaces come from the runtime type, so managers registered against any
            // implemented interface are collected, one per interface.
            interfaces = type.GetInterfaces();
            _cacheValidationInterfaces[type] = interfaces;
        }

        foreach (Type interfaceType in interfaces)
        {
            AddValidationManager(validationManagers, interfaceType, companyFile, isCloseAYearPairollFlow);
        }

        // GetInterfaces does not include the type itself, so an interface type passed in directly
        // must be added on its own.
        if (type.IsInterface)
        {
            AddValidationManager(validationManagers, type, companyFile, isCloseAYearPairollFlow);
        }

        return validationManagers;
    }

    private static void AddValidationManager(ICollection<IValidationManager> validationManagers, Type interfaceType,
        ISAPICompanyFile companyFile, bool isCloseAYearPairollFlow = false)
    {
        ValidationManagerKey key = new ValidationManagerKey(interfaceType);
        IValidationManager validationMgr =
            _validationManagerFactory.GetValidationManager(key, companyFile, isCloseAYearPairollFlow);
        // Interfaces with no registered manager are skipped, so an entity with no matching
        // registrations yields no results, not an error.
        if (validationMgr != null)
        {
            validationManagers.Add(validationMgr);
        }
    }

    /// <summary>
    ///     Validate domain object and return a collection of validation results.
    /// </summary>
    /// <param name="entity">Domain object which needs to be validated.</param>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
    {
        if (entity == null)
        {
            throw new HuxleyApplicationException(ExceptionCodes.NullArgument);
        }

        // Unlike Validate(object), an aggregate root is not routed to aggregate validation here;
        // only its own property rules run.
        if (!(entity is IDomainObject))
        {
            throw new HuxleyApplicationException(ExceptionCodes.InvalidType, "Type is not IDomainObject");
        }

        return ValidateDomainProperty((IDomainObject)entity, propertyName);
    }

    /// <summary>
    ///     Validates the given properties of the given domain object.
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="propertyNames"></param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
    {
        // Despite the parameter, propertyNames is not used: the whole object is validated and only
        // non-zero result codes are returned.
        List<IValidationResult> results = new List<IValidationResult>();

        if (entity == null)
        {
            throw new HuxleyApplicationException(ExceptionCodes.NullArgument);
        }

        Type type = entity.GetType();
        if (!typeof(IDomainObject).IsAssignableFrom(type))
        {
            throw new HuxleyApplicationException(ExceptionCodes.InvalidType, "Type is not IDomainObject");
        }

        using IDataSession dataSession = ((IIntCompanyFile)CompanyFile).GetNewDataSession();
        // A new context is always built here; any context stored in the data session's memoizer is
        // ignored.
        ValidationContext context = new ValidationContext((IIntCompanyFile)CompanyFile);

        List<IValidationResult> manyResults = Validate((IDomainObject)entity, CompanyFile, dataSession, context)
            .Where(r => r.Code != 0).ToList(); // code == 0 means everything is ok. we can safely exclude those.
        if (manyResults.Any())
        {
            results.AddRange(manyResults);
        }

        return results;
    }

    #endregion

    private IEnumerable<IValidationResult> ValidateDomainProperty(IDomainObject entity, string propertyName)
    {
        IEnumerable<IValidationManager> validationManagers = GetValidationManagers(entity);

        using IDataSession dataSession =
            CompanyFile.GetSummaryDataSession();
        // This invocation is kept for consistency in this sub-process
        IValidationContext validationContext = dataSession.Memoizer.GetProperty<IValidationContext>();
        if (validationContext == null)
        {
            validationContext = new ValidationContext((IIntCompanyFile)CompanyFile);
        }

        // ToList runs the validation before the data session is disposed at the end of this
        // method.
        return validationManagers
            .SelectMany(manager => manager.ValidateProperty(entity, propertyName, dataSession, validationContext))
            .ToList();
    }

    /// <summary>
    ///     Get validation rules associated with object type.
    /// </summary>
    /// <param name="t">Type of the entity.</param>
    /// <returns>Collection of validation rule descriptors.</returns>
    public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
    {
        // GetValidationRules and GetInterfaceValidationRules use separate caches.
        return _cache.GetOrAdd(t, type => GetValidationRulesByInstanceType(type, CompanyFile));
    }

    /// <summary>
    ///     Get validation rules associated with object type.
    /// </summary>
    /// <param name="t">Type of the entity.</param>
    /// <returns>Collection of validation rule descriptors.</returns>
    public IEnumerable<IBusinessRuleDescriptor> GetInterfaceValidationRules(Type t)
    {
        return _interfaceCache.GetOrAdd(t, type => GetValidationRulesByInterfaceType(type, CompanyFile));
    }

    private static IEnumerable<IBusinessRuleDescriptor> GetValidationRulesByInstanceType(Type t,
        ISAPICompanyFile companyFile)
    {
        // Rules are looked up for the concrete item type that an aggregate factory maps this type
        // to; if no factory knows the type the result is empty.
        Type instanceType = GetInstanceType(t, companyFile);
        return instanceType != null
            ? GetValidationRulesByInterfaceType(instanceType, companyFile)
            : Enumerable.Empty<IBusinessRuleDescriptor>();
    }

    private static IEnumerable<IBusinessRuleDescriptor> GetValidationRulesByInterfaceType(Type t,
        ISAPICompanyFile companyFile)
    {
        // Each descriptor records the type it was requested for, not the manager's own key type.
        return GetValidationManagers(t, companyFile)
            .SelectMany(
                m => m.Rules,
                (m, rule) => new BusinessRuleDescriptor(t, rule))
            .Cast<IBusinessRuleDescriptor>()
            .ToList();
    }

    /// <summary>
    ///     Gets all validation rules.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<IBusinessRuleDescriptor> GetAllValidationRules()
    {
        // Lists every registered manager's rules, labelled with each manager's own type,
        // regardless of entity.
        return _validationManagerFactory.GetAllValidationManagers(CompanyFile)
            .SelectMany(
                m => m.Rules,
                (m, rule) => new BusinessRuleDescriptor(m.Type, rule))
            .Cast<IBusinessRuleDescriptor>()
            .ToList();
    }


    private static Type GetInstanceType(Type type, ISAPICompanyFile companyFile)
    {
        // The first factory that returns a non-null item type wins, so factory order decides ties.
        foreach (IAggregateFactoryBase factory in companyFile.AggregateFactoryFactory.GetAllFactories())
        {
            try
            {
                Type result = factory.GetItemType(type, false);
                if (result != null)
                {
                    return result;
                }
            }
            catch (HuxleyApplicationException ex)
            {
                // Only CriticalServiceCreatingFailed is swallowed so the next factory is tried;
                // any other application error propagates.
                if (ex.ExceptionCode != CommonExceptionCodes.CriticalServiceCreatingFailed)
                {
                    throw;
                }
            }
        }

        return null;
    }

    #region private static method :Creation of ValidationManagerFactory

    /// <summary>
    /// Runs once per AppDomain before first use: scans this assembly and fills both static
    /// factories, so every instance shares one registry.
    /// </summary>
    static ValidationService()
    {
        CreateValidationManagerFactory();
        CreateAggregateValidatorFactory();
    }

    private static void CreateAggregateValidatorFactory()
    {
        AggregateValidatorDictionary dictionary = new AggregateValidatorDictionary();
        PopulateAggregateValidatorDictionary(dictionary);
        _aggregateValidatorFactory = new AggregateValidatorFactory(dictionary);
    }

    private static void PopulateAggregateValidatorDictionary(AggregateValidatorDictionary dictionary)
    {
        int numberOfAggregateValidators = 0;
        int numbeOfErrors = 0;
        try
        {
            Assembly assembly = Assembly.GetAssembly(
                typeof(ValidationService));
            _logger.Information($"Start Aggregate Validator Creation on {assembly}");
            // GetTypes throws if any type in the assembly cannot be loaded; the finally block
            // still logs the counts before the exception leaves the static constructor.
            foreach (Type type in assembly.GetTypes())
            {
                if (typeof(ISAPIAggregateValidator).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    RegisterAggregateValidatorAttribute[] attrs =
                        (RegisterAggregateValidatorAttribute[])type.GetCustomAttributes(
                            typeof(RegisterAggregateValidatorAttribute), false);
                    if (attrs.Any())
                    {
                        // Only the first attribute is used; a type with several registrations is
                        // registered under the first key only.
                        Type key = attrs[0].Key;
                        try
                        {
                            // The indexer overwrites an existing key without calling the custom
                            // Add check, so a later type silently replaces an earlier one for the
                            // same key.
                            dictionary[key] = type;
                            numberOfAggregateValidators++;
                            _logger.Debug("Aggregate Validator Registered (ClassType: {0}, Type: {1}).", type, key);
                        }
                        catch (HuxleyApplicationException opps)
                        {
                            _logger.Warning("Error Registering Aggregate Validator (ClassType: {0}, Type: {1}): {2}.",
                                type, key, opps);
                            numbeOfErrors++;
                        }
                    }
                }
            }
        }
        finally
        {
            _logger.Information(
                $"End Aggregate Validator: {numberOfAggregateValidators} Successful / {numbeOfErrors} Error");
        }
    }

    private static void CreateValidationManagerFactory()
    {
        ValidationManagerDictionary dictionary = new ValidationManagerDictionary();
        PopulateValidationManagerDictionary(dictionary);
        _validationManagerFactory = new ValidationManagerFactory(dictionary);
    }

    private static void PopulateValidationManagerDictionary(ValidationManagerDictionary dictionary)
    {
        int numberOfValidationMgrs = 0;
        int numbeOfErrors = 0;
        try
        {
            Assembly thisAssembly =
                Assembly.GetAssembly(typeof(ValidationService));
            _logger.Information($"Start Validation Manager Factory Creation on {thisAssembly}");
            foreach (Type type in thisAssembly.GetTypes())
            {
                if (typeof(IValidationManager).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    RegisterHuxleyValidationManagerAttribute[] attrs =
                        (RegisterHuxleyValidationManagerAttribute[])type.GetCustomAttributes(
                            typeof(RegisterHuxleyValidationManagerAttribute), false);
                    if (attrs.Any())
                    {
                        // As with aggregate validators, only the first attribute's key is used and
                        // a duplicate key keeps the last type found.
                        ValidationManagerKey key = attrs[0].Key;
                        try
                        {
                            dictionary[key] = type;
                            numberOfValidationMgrs++;
                            _logger.Debug("Validation Manager Registered (classType: {0}, Definition Key: {1}).", type,
                                key);
                        }
                        catch (HuxleyApplicationException opps)
                        {
                            _logger.Warning(
                                "Error Registering Service (classType: {0}, ServiceDefinition key: {1}): {2}.", type,
                                key, opps);
                            numbeOfErrors++;
                        }
                    }
                }
            }
        }
        finally
        {
            _logger.Information(
                "End Validation Manager Factory Creation: {0} Successful / {1} Error",
                numberOfValidationMgrs, numbeOfErrors);
        }
    }

    #endregion

    #region ISAPIValidationService Implementation

    /// <summary>
    ///     Validate object by running validation against the complete aggregate tree
    ///     Validation of individual entities in the tree is run through the ValidationManagers, while a corresponding
    ///     AggregateValidator will validate relations between the entites
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="companyFile"></param>
    /// <param name="dataSession"></param>
    /// <returns></returns>
    public IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile,
        IDataSession dataSession)
    {
        return Validate(entity, companyFile, dataSession, null);
    }

    /// <summary>
    ///     Validate object by running validation against the complete aggregate tree
    ///     Validation of individual entities in the tree is run through the ValidationManagers, while a corresponding
    ///     AggregateValidator will validate relations between the entites
    /// </summary>
    /// <param name="entity">A classifier over which validation rules will be ran</param>
    /// <param name="companyFile">ICompanyFile  to be used for validation</param>
    /// <param name="dataSession">dataSession to be used for data retrieval and persistence</param>
    /// <param name="context">context object to use to share information across </param>
    /// <returns>A collection of validation results per rule that was ran</returns>
    public IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile,
        IDataSession dataSession, IValidationContext context)
    {
        // Same context precedence as aggregate validation: explicit, then memoized on the session,
        // then new.
        context ??= dataSession.Memoizer.GetProperty<IValidationContext>();

        context ??= new ValidationContext(companyFile as IIntCompanyFile);


        // Only per-object managers run here; relations between entities in an aggregate are not
        // checked on this path.
        return GetValidationManagers(entity, dataSession.IsCloseAYearPairollFlow)
            .SelectMany(manager => manager.ValidateObject(entity, dataSession, context)).ToList();
    }

    /// <summary>
    /// The returned context is not stored on any session; callers must pass it in explicitly for it
    /// to take effect.
    /// </summary>
    public IValidationContext CreateContext(bool ignoreWarnings)
    {
        return new ValidationContext((IIntCompanyFile)CompanyFile)
        {
            IgnoreWarnings = ignoreWarnings
        };
    }

    /// <summary>
    ///     Validate an Aggregate by running validation against the complete aggregate tree.
    ///     Individual entities are validated using their child ValidationManagers, while a corresponding
    ///     AggregateValidator will validate relations between them
    /// </summary>
    /// <param name="entity">A classifier over which validation rules will be ran</param>
    /// <param name="validateWholeAggregate">enable or disable aggregate-level validations</param>
    /// <param name="companyFile">ICompanyFile  to be used for validation</param>
    /// <param name="dataSession">dataSession to be used for data retrieval and persistence</param>
    /// <returns>A collection of validation results per rule that was ran</returns>
    public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool validateWholeAggregate,
        ICompanyFile companyFile, IDataSession dataSession)
    {
        return ValidateAggregate(entity, validateWholeAggregate, companyFile, dataSession, null);
    }

    /// <summary>
    ///     Validate an Aggregate by running validation against the complete aggregate tree.
    ///     Individual entities are validated using their child ValidationManagers, while a corresponding
    ///     AggregateValidator will validate relations between them
    /// </summary>
    /// <param name="entity">A classifier over which validation rules will be ran</param>
    /// <param name="validateWholeAggregate">enable or disable aggregate-level validations</param>
    /// <param name="companyFile">ICompanyFile  to be used for validation</param>
    /// <param name="dataSession">dataSession to be used for data retrieval and persistence</param>
    /// <param name="context">context object to use to share information across </param>
    /// <returns>A collection of validation results per rule that was ran</returns>
    public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool validateWholeAggregate,
        ICompanyFile companyFile, IDataSession dataSession, IValidationContext context)
    {
        // When false, the aggregate root is validated as a single domain object and no aggregate
        // validator runs.
        if (!validateWholeAggregate)
        {
            return Validate(entity, companyFile, dataSession, context);
        }

        return ValidateAggregate(entity, companyFile, dataSession, context);
    }

    public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession,
        IValidationContext context)
    {
        return ValidateAggregate(dataSession, aggregateRoot, context);
    }

    #endregion
}
