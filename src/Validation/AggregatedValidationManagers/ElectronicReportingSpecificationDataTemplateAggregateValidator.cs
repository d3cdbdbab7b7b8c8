/*
 * Validates an electronic reporting data template by checking the root record first and then each
 * of its parts in turn, collecting every result into one list. The validation service is created
 * from the stored company file on each call. The company, contact, provider and provider contact
 * details are optional and checked only when present. Every entry in Lines is always checked, and
 * the combined list is returned.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs Aggregate validation of <see cref="ISAPIElectronicReportingSpecification"/> Data Template class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIElectronicReportingSpecificationDataTemplate))]
    public class ElectronicReportingSpecificationDataTemplateAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Used both to create the validation service and as the context for every Validate call,
        /// so the root and all its parts are checked against the same company file.
        /// </summary>
        private ICompanyFile _companyFile;

        public ElectronicReportingSpecificationDataTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Performs aggregate validation of <see cref="ISAPIElectronicReportingSpecificationDataTemplate"/> class.
        /// </summary>
        /// <returns>Results of the validation.</returns>
        /// <param name="aggregateRoot">
        /// The aggregate root.
        /// </param>
        /// <param name="dataSession">
        /// The data Session.
        /// </param>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            //Create container for all results;
            List<IValidationResult> allResults = new List<IValidationResult>();

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // This checks the root only, not through the service's ValidateAggregate, so child
            // objects are covered only by the explicit calls below. Root results come first, so
            // results are ordered: root, company, contact, provider, provider contact, then the
            // lines.
            IEnumerable<IValidationResult> rootResults = validationService.Validate(aggregateRoot, _companyFile, dataSession);
            allResults.AddRange(rootResults);

            //Cast to ISAPIElectronicReportingSpecificationDataTemplate
            var dataTemplate = (ISAPIElectronicReportingSpecificationDataTemplate)aggregateRoot;

            //Validate CompanyDetails
            var companyDetails = dataTemplate.CompanyDetails;
            // The cast above throws InvalidCastException for any other root type, after the root
            // results are already gathered. A null detail section is skipped without a result. For
            // example, with only ContactDetails set, the list holds just the root, contact and
            // line results.
            if (companyDetails != null)
            {
                IEnumerable<IValidationResult> companyDetailsCheck = validationService.Validate(companyDetails, _companyFile, dataSession);
                allResults.AddRange(companyDetailsCheck);
            }

            //Validate ContactDetails
            var contactDetails = dataTemplate.ContactDetails;
            if (contactDetails != null)
            {
                IEnumerable<IValidationResult> contactDetailsCheck = validationService.Validate(contactDetails, _companyFile, dataSession);
                allResults.AddRange(contactDetailsCheck);
            }

            //Validate ProviderDetails
            var providerDetails = dataTemplate.ProviderDetails;
            if (providerDetails != null)
            {
                IEnumerable<IValidationResult> providerDetailsChecks = validationService.Validate(providerDetails, _companyFile, dataSession);
                allResults.AddRange(providerDetailsChecks);
            }

            //Validate ProviderContactDetails
            var providerContactDetails = dataTemplate.ProviderContactDetails;
            if (providerContactDetails != null)
            {
                IEnumerable<IValidationResult> providerContactDetailsCheck = validationService.Validate(providerContactDetails, _companyFile, dataSession);
                allResults.AddRange(providerContactDetailsCheck);
            }


            // Lines has no null guard, so it must be non-null. An empty collection adds nothing,
            // and results are appended in enumeration order.
            foreach (var field in dataTemplate.Lines)
            {
                IEnumerable<IValidationResult> fieldResult = validationService.Validate(field, _companyFile, dataSession);
                allResults.AddRange(fieldResult);
            }

            // A new list is built on each call. When no check reports anything, it is returned
            // empty rather than null.
            return allResults;
        }
    }
}
