/*
 * Reads and writes the company preferences of one company file, keeping a copy for the current
 * service operation so repeated reads in that operation reach the repository only once.
 * GetPreferences checks the current operation context under a fixed key, loads from the repository
 * on a miss and stores the result. SetPreferences validates the input, inserts or updates it
 * through a unit of work, then drops the cached entry so the next read reloads. Validation calls
 * are forwarded to a validation service that is created on first use.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.Services.Core.OperationsCache;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.ServiceModel;

    /// <summary>
    /// Implementation of the CompanyPreferences Service.
    /// </summary>
    [RegisterProfiledType(typeof(ICompanyPreferencesService))]
    [EndpointContractAttribute(typeof(ICompanyPreferencesService))]
    public class CompanyPreferencesService : Service, ICompanyPreferencesService
    {
        /// <summary>
        /// Key under which GetPreferences stores its result in the operation context and
        /// SetPreferences removes it, so both must use the same value.
        /// </summary>
        private const string CompanyPreferencesContextCacheKey = "CompanyPreferencesService_CP";

        private VALNEVIK.Huxley.Services.API.Entities.ISAPIIdentifierSequenceService _identifierSequenceService;
        /// <summary>
        ///  Initializes a new instance of the <see cref="CompanyPreferencesService" /> class.
        /// </summary>
        /// <param name="companyFile">The CompanyFile context.</param>
        public CompanyPreferencesService(ICompanyFile companyFile)
            : base(companyFile)
        {
            _identifierSequenceService = new Accounting.EventManagement.IdentifierSequenceService(companyFile);
        }
        private BusinessLayer.API.Repositories.ICompanyPreferencesRepository CompanyPreferencesRepository
        {
            get
            {
                return (BusinessLayer.API.Repositories.ICompanyPreferencesRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICompanyPreferences>();
            }
        }
        /// <summary>
        /// Gets the company preferences of the active company file.
        /// </summary>
        public ICompanyPreferences GetPreferences()
        {
            ICompanyPreferences preferences;
            // A cached copy can exist only while an operation context is present; with none, every
            // call goes to the repository.
            if (ServiceOperationContext.Current != null &&
                ServiceOperationContext.Current.TryGetContextData<ICompanyPreferences>(
                CompanyPreferencesContextCacheKey,
                out preferences))
            {
                return preferences;
            }

            using (var store = this.CompanyFile.GetNewUnitOfWork(false))
            {
                preferences = this.CompanyPreferencesRepository.GetPreferences(store);
            }

            // Caching here means later calls in the same operation return this same instance
            // rather than a fresh load.
            if (ServiceOperationContext.Current != null)
            {
                ServiceOperationContext.Current.SetContextData(
                    CompanyPreferencesContextCacheKey,
                    preferences);
            }

            return preferences;
        }

        /// <summary>
        /// Sets the company preferences of the active company file.
        /// </summary>
        public void SetPreferences(ICompanyPreferences companyPreferences)
        {
            var current = (ISAPICompanyPreferences)this.GetPreferences();

            IEnumerable<IValidationResult> results = Validate(companyPreferences);
            // Only Error severity blocks the save: two warnings and no errors let it continue,
            // while one error throws with the full result list, warnings included.
            if (results.Count(x => x.Severity == Severity.Error) > 0)
            {
                throw new HuxleyValidationException(results);
            }

            var newPref = (ISAPICompanyPreferences)companyPreferences;
            using (var uow = this.CompanyFile.GetNewUnitOfWork(false))
            {
                // IsNew chooses the path: new entities are inserted, and existing ones are saved
                // by attaching a clone and preparing it for update, so the clone rather than the
                // caller's object is what this unit of work tracks.
                if (newPref.IsNew)
                {
                    this.CompanyPreferencesRepository.Insert(uow, newPref);
                }
                else
                {
                    ISAPICompanyPreferences original = newPref.Clone();
                    this.CompanyPreferencesRepository.Attach(uow, original);
                    this.CompanyPreferencesRepository.PrepareItemForUpdate(uow, original);
                }

                uow.SubmitChanges();
            }

            // Removing the entry after the save makes the next GetPreferences in this operation
            // read the stored values instead of the pre-save copy.
            if (ServiceOperationContext.Current != null)
            {
                ServiceOperationContext.Current.RemoveContextData(
                    CompanyPreferencesContextCacheKey);
            }
        }

        private IValidationService _validationService;
        /// <summary>
        /// Created on first use from the company file's application and reused afterwards.
        /// </summary>
        private IValidationService ValidationService => _validationService ?? (_validationService = CompanyFile.Application.CreateService<IValidationService>(CompanyFile));

        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ((IValidator)ValidationService).Validate(entity);
        }

        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ((IValidator)ValidationService).Validate(entity, propertyName);
        }

        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return this.ValidationService.GetInterfaceValidationRules(t);
        }

        /// <summary>
        /// Results come back grouped by property in the order given; an empty list yields no
        /// results, and a repeated name is validated again.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var results = new List<IValidationResult>();
            foreach (var propertyName in propertyNames)
            {
                results.AddRange(Validate(entity, propertyName));
            }

            return results;
        }
    }
}
