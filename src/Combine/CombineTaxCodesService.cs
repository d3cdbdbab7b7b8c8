using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Combine;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.Services.API.Combine;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Combine
{
    [RegisterProfiledType(typeof(ICombineTaxCodesService), ProductCode.Undefined, ComplianceRegion.Undefined)]
    [EndpointContract(typeof(ICombineTaxCodesService))]
    public class CombineTaxCodesService : Service, ISAPICombineTaxCodesService
    {
        private ISAPIValidationService _validationService;

        #region Constructor

        /// <summary>
        /// Create the service, ok to new this up
        /// </summary>
        /// <param name="cf"></param>
        public CombineTaxCodesService(ICompanyFile cf)
            : base(cf)
        {
        }
        #endregion

        /// <summary>
        /// A new TaxCodePair object is needed to pass to the CombineTaxCodes method
        /// </summary>
        /// <returns></returns>
        public ITaxCodePair GetNewTaxCodePair()
        {
            return new TaxCodePair();
        }

        /// <summary>
        /// Combines the TaxCodes in the given TaxCodePair into the PrimaryTaxCode.
        /// Be aware that this can result in loss of data
        /// </summary>
        /// <param name="taxCodePair"></param>
        /// <returns>true if successful</returns>
        public bool CombineTaxCodes(ITaxCodePair taxCodePair)
        {
            // Deleting the secondary tax code is the default for this overload.
            return CombineTaxCodes(taxCodePair, true);
        }

        /// <summary>
        /// Combines the TaxCodes in the given TaxCodePair into the PrimaryTaxCode,
        /// with the option to delete the SecondaryTaxCode afterwards.
        /// Be aware that this can result in loss of data
        /// </summary>
        /// <param name="taxCodePair"></param>
        /// <param name="deleteSecondaryTaxCode">true to delete the SecondaryTaxCodeId</param>
        /// <returns>true if successful</returns>
        public bool CombineTaxCodes(ITaxCodePair taxCodePair, bool deleteSecondaryTaxCode)
        {
            // Validate entity
            var validationResults = Validate(taxCodePair);
            // Only Error severity blocks the combine. Warnings and lower are allowed through and
            // are not returned to the caller.
            if (validationResults.Any(x => x.Severity == Severity.Error))
            {
                throw new HuxleyValidationException(validationResults);
            }

            bool success;
            // Both database changes run inside one transaction scope, so the combine and the
            // delete are committed together.
            using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                // The combine is dispatched through the aspect implementation for the company
                // file's product profile, so its behaviour depends on that profile.
                success = DatabaseHelper.ApplyDatabaseChange(CompanyFile, uow =>
                    {
                        // combine TaxCode records
                        RepositoryFactory.ProcessAspect<ICombineTaxCodes>(CompanyFile.ProductProfile, uow,
                            (rep, uow1, args) => rep.CombineTaxCodes(uow1, args[0] as ITaxCodePair), new object[] { taxCodePair });
                    });

                // The non-short-circuit & evaluates both operands, but the delete still runs only
                // when the combine succeeded and deletion was requested.
                if (success & deleteSecondaryTaxCode)
                {
                    success = DatabaseHelper.ApplyDatabaseChange(CompanyFile, uow =>
                    {
                        var taxCodeService = CompanyFile.Application.CreateService<ISAPITaxCodeService>(CompanyFile);
                        // The secondary tax code is reloaded inside the delete's unit of work,
                        // after the combine has moved its references to the primary.
                        var taxCode = taxCodeService.GetItemById(uow, taxCodePair.SecondaryTaxCodeId);
                        taxCodeService.DeleteItem(uow, taxCode);
                    });
                }

                // The scope is completed on every path that reaches this line, including when
                // success is false. An exception skips it and leaves the scope uncompleted.
                scope.Complete();
            }

            return success;
        }

        #region Validation

        /// <summary>
        /// Get validation service
        /// </summary>
        private ISAPIValidationService ValidationService
        {
            // The validation service is created on first use and reused after that. This is not
            // thread safe.
            get
            {
                if (_validationService == null)
                {
                    // A direct cast throws InvalidCastException if the created service does not
                    // implement ISAPIValidationService.
                    _validationService = (ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
                }

                return _validationService;
            }
        }

        /// <summary>
        /// Validates the supplied entity.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <returns>A collection of <see cref="IValidationResult"/>. The collection will be empty if no validation issues were found.</returns>
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ValidationService.Validate(entity);
        }

        /// <summary>
        /// Validates the supplied entity, where instead of validating all properties the focus is on only the supplied set of property names.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="propertyName">A property name of the instances corresponding type used to limit the scope of validation.</param>
        /// <returns>A collection of <see cref="IValidationResult"/>. The collection will be empty if no validation issues were found.</returns>
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ValidationService.Validate(entity, propertyName);
        }

        /// <summary>
        /// Gets the all validation rules that apply to the specific type
        /// </summary>
        /// <param name="t">The type of validation rules to retrieve</param>
        /// <returns>A collection of validation rules</returns>
        /// <remarks>Does not return restrictions for navigation properties</remarks>
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ValidationService.GetValidationRules(t);
        }

        /// <summary>
        /// Validates a known set of properties in an entity.
        /// </summary>
        /// <param name="entity">The entity that holds the properties you wish to validate.</param>
        /// <param name="propertyNames">The names of the properties you wish to validate.</param>
        /// <returns>A collection of validation outcomes.</returns>
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            return ValidationService.Validate(entity, propertyNames);
        }

        #endregion
    }
}
