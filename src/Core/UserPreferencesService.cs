/*
 * Reads and saves one user's preference record in the company file, and validates entities through
 * a separate validation service. GetPreferences fills in default flags when the repository reports
 * the record as new. SetPreferences then either inserts that new record or attaches a detached
 * clone of an existing one. SetPreferences validates first and throws on any error-severity
 * result, so nothing is written for an invalid record. The validation service is created on first
 * use and kept for the life of this instance.
 */
namespace VALNEVIK.Huxley.Services.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using API = VALNEVIK.Huxley.API;
    using ISAPIValidationService = VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService;

    /// <summary>
    /// Provides a services of the user preferences entity type to obtain a user's preferences,
    /// and save changes to them.
    /// </summary>
    /// <seealso cref="VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService" />
    [RegisterProfiledType(typeof(API.Services.Core.IUserPreferencesService), ProductCode.Firestarter, ComplianceRegion.AUSTRALIA)]
    [EndpointContract(typeof(API.Services.Core.IUserPreferencesService))]
    public class UserPreferencesService : Service, ISAPIUserPreferencesService
    {
        #region Fields

        /// <summary>
        /// Holds the cached validation service for ValidationService and stays null until the first
        /// validation call.
        /// </summary>
        private ISAPIValidationService _validationService;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesService"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public UserPreferencesService(API.Core.ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        #region Repository

        private IUserPreferencesRepository UserPreferencesRepository
        {
            get
            {
                return (IUserPreferencesRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIUserPreferences>();
            }
        }

        #endregion

        #region ISAPIUserPreferencesService Members

        /// <summary>
        /// Gets the user preferences.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        public API.Entities.IUserPreferences GetPreferences(int userId)
        {
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                var prefs = UserPreferencesRepository.GetPreferences(uow, userId);

                // Defaults apply only to a record the repository marks as new. They are set on the
                // returned object and not submitted here, so they are stored only if the caller
                // passes the object back to SetPreferences.
                if (prefs.IsNew)
                {
                    prefs.ShowCurrencySymbols = true;
                    prefs.UseEasyFill = true;
                    prefs.UseExpandableEntryFields = true;
                    prefs.EnterEmulatesTab = true;
                    prefs.WarnIfCustomerHasOutstandingCredit = true;
                    prefs.WarnIfSupplierOwesMe = true;
                    // The backup prompt is on only for files that are not online. This cast
                    // requires the company file to implement IIntCompanyFile.
                    prefs.PromptForDataBackupOnClose = 
                        !((API.Core.IIntCompanyFile)this.CompanyFile).IsOnlineFile;
                    prefs.WarnBeforeRecordingPostDatedTransactions = true;
                    prefs.ShowFieldHelp = true;
                    prefs.PromptForOldTaxTables = true;
                }

                return prefs;
            }
        }

        /// <summary>
        /// Gets the current user preference version.
        /// </summary>
        /// <returns></returns>
        public ulong GetCurrentUserPreferenceVersion()
        {
            // With no current user the version is 0. Otherwise the stored row version of that
            // user's preferences is returned, converted to ulong.
            using (var uow = this.CompanyFile.GetNewUnitOfWork(true))
                return
                    (ulong)
                    (this.CompanyFile.CurrentUser != null
                         ? UserPreferencesRepository.GetPreferenceRowVersion(uow, this.CompanyFile.CurrentUser.Id)
                         : 0);
        }

        /// <summary>
        /// Sets the user preferences.
        /// </summary>
        /// <param name="userPreferences">The user preferences.</param>
        public void SetPreferences(API.Entities.IUserPreferences userPreferences)
        {
            var results = Validate(userPreferences).ToList();
            // Only Error severity blocks the save, and other results are ignored. The exception
            // carries the full result list, warnings included.
            if (results.Any(x => x.Severity == API.Core.Validation.Severity.Error))
            {
                throw new API.HuxleyValidationException(results);
            }

            // The cast requires the caller's object to implement ISAPIUserPreferences.
            var sapiUserPreferences = (ISAPIUserPreferences)userPreferences;

            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                if (sapiUserPreferences.IsNew)
                {
                    UserPreferencesRepository.Insert(uow, sapiUserPreferences);
                }
                else
                {
                    // The ok state prefs is passed in, may have been fetched by another service,
                    // so create a detached copy of it and save it instead.
                    var newPrefs = sapiUserPreferences.Clone();
                    UserPreferencesRepository.Attach(uow, newPrefs);
                }

                // One submit writes either the insert or the attached clone.
                uow.SubmitChanges();
            }
        }

        #endregion

        #region IValidator Members

        /// <summary>
        /// The service is created through the application for this company file on first access and
        /// reused afterwards. The cast assumes the created service implements the Services-layer
        /// ISAPIValidationService.
        /// </summary>
        private ISAPIValidationService ValidationService =>
            this._validationService ??
            (this._validationService =
             (ISAPIValidationService)
             this.CompanyFile.Application.CreateService<API.Services.Validation.IValidationService>(this.CompanyFile));

        /// <summary>
        /// Validates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        public IEnumerable<API.Core.Validation.IValidationResult> Validate(object entity)
        {
            return this.ValidationService.Validate(entity);
        }

        /// <summary>
        /// Validates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public IEnumerable<API.Core.Validation.IValidationResult> Validate(object entity, string propertyName)
        {
            return this.ValidationService.Validate(entity, propertyName);
        }

        public IEnumerable<API.Core.Validation.IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return this.ValidationService.GetInterfaceValidationRules(t);
        }

        public IEnumerable<API.Core.Validation.IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var results = new List<API.Core.Validation.IValidationResult>();

            // Results for each property are appended in the order the names are given. An empty
            // name list returns an empty list, and a null one throws when the loop starts.
            foreach (var prop in propertyNames)
                results.AddRange(this.Validate(entity, prop));

            return results;
        }

        #endregion
    }
}
