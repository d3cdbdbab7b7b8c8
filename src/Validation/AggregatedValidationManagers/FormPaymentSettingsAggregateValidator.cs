/*
 * Validates form payment settings by running the validation service's aggregate-level check on the
 * root. The results are collected into a new list. The root is then cast to IFormPaymentSettings
 * before the list is returned, and no settings-specific checks are added.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Define validation for the aggregate FormPaymentSetings (value object)
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIFormPaymentSettings))]
    public class FormPaymentSettingsAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// The company file is set once in the constructor. It supplies the application used to
        /// create the service.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public FormPaymentSettingsAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validate FormPaymentSettings
        /// </summary>
        /// <param name="aggregateRoot">FormPaymentSettings</param>
        /// <param name="dataSession">A session for interacting with data</param>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A new service is created for each call. The cast throws InvalidCastException if that
            // service is not an ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            var results = new List<IValidationResult>();

            // The flag argument is false, matching the other aggregate validators. The sequence is
            // enumerated once, by AddRange.
            var baseResults = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(baseResults);

            // The cast runs before the return, so a root that is not an IFormPaymentSettings
            // raises InvalidCastException instead of returning the base results.
            var formSettings = (IFormPaymentSettings)aggregateRoot;

            return results;
        }
    }
}
