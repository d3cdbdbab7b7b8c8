/*
 * Reads and saves the company settings through the settings repository, and validates entities
 * through a validation service created on first use. SetSettings validates first and refuses to
 * save when any result has error severity. It then inserts a new record or attaches a clone of an
 * existing one. CombineAccounts reads the current settings and points the default customer and
 * supplier accounts at the primary account when they refer to the secondary one. It saves through
 * SetSettings, so the same validation applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using ICompanySettingsService = VALNEVIK.Huxley.API.Services.Core.ICompanySettingsService;
using VALNEVIK.Huxley.Utilities.Sets;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using ISAPIValidationService = VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.Core
{
    [EndpointContract(typeof(ICompanySettingsService))]
    [RegisterProfiledType(typeof(ICompanySettingsService), ProductCode.AccOutcome, ComplianceRegion.AU)]
    public class CompanySettingsService : Service, ISAPICompanySettingsService
    {
        public CompanySettingsService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        private ICompanySettingsRepository CompanySettingsRepository
        {
            get { return (ICompanySettingsRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICompanySettings>(); }
        }
        #region validate

        
        /// <summary>
        /// Cached after the first access to ValidationService, so one service instance serves every
        /// Validate and GetValidationRules call on this object.
        /// </summary>
        private VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService _validationService;
        private ISAPIValidationService ValidationService
        {
            get 
            {
                // The created service is cast to the SAPI validation interface, and the cast
                // throws if the application returns a service that does not implement it.
                if (_validationService == null)
                    _validationService = (ISAPIValidationService)CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(CompanyFile);
                return _validationService; 
            }
        }


        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return (ValidationService.Validate(entity));
        }

        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        { 
            return(ValidationService.Validate(entity, propertyName));
        }

        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return (ValidationService.GetValidationRules(t));
        }

        /// <summary>
        /// Concatenates the per-property results in the order of propertyNames. An empty sequence
        /// gives an empty list, and a name listed twice has its results added twice.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            var ret = new List<IValidationResult>();
            foreach (var pn in propertyNames)
            {
                ret.AddRange(Validate(entity, pn));
            }
            return ret;
        }

        #endregion validate

        public ICompanySettings GetSettings()
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return CompanySettingsRepository.GetSettings(uow);
            }
        }

        public ICompanySettings GetSettings(IDataSession dataSession)
        {
            // The session is cast to IUnitOfWork and is not disposed here, so the caller keeps
            // ownership of it; a session of another type throws InvalidCastException.
            return CompanySettingsRepository.GetSettings((IUnitOfWork)dataSession);
        }

        public void SetSettings(ICompanySettings companySettings)
        {
            var validation = Validate(companySettings);
            // Only Error severity blocks the save, but the thrown exception carries every result,
            // including those of other severities.
            if (validation.Count(x => x.Severity == Severity.Error) > 0)
            {
                throw new HuxleyValidationException(validation);
            }

            var settings = (ISAPICompanySettings)companySettings;

            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                // A new record is inserted as the very instance the caller passed. An existing one
                // is attached as a clone, so the caller's instance is not the one handed to the
                // repository.
                if (settings.IsNew)
                {
                    CompanySettingsRepository.Insert(uow, settings);
                }
                else
                {
                    var attachMe = settings.Clone();
                    CompanySettingsRepository.Attach(uow, attachMe);
                }
                uow.SubmitChanges();
            }
        }

        public void CombineAccounts(IDataSession ds, IAccountPair accountPair)
        {
            bool changed = false;
            var s = (ISAPICompanySettings)GetSettings();
            // For example, with DefaultCustomerAccountRecordId 7, DefaultSupplierAccountRecordId
            // 9, SecondaryAccountId 7 and PrimaryAccountId 3, only the customer default becomes 3
            // and the settings are saved once. If neither default equals the secondary id, nothing
            // is written.
            if (s.DefaultCustomerAccountRecordId == accountPair.SecondaryAccountId)
            {
                s.DefaultCustomerAccountRecordId = accountPair.PrimaryAccountId;
                changed = true;
            }
            if (s.DefaultSupplierAccountRecordId == accountPair.SecondaryAccountId)
            {
                s.DefaultSupplierAccountRecordId = accountPair.PrimaryAccountId;
                changed = true;
            }
            if (changed)
            {
                SetSettings(s);
            }
        }
    }

}
