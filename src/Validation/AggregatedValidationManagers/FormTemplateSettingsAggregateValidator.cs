/*
 * Validates form template settings by passing the root to the validation service's aggregate-level
 * check and returning that result directly. Unlike most validators here, it is registered against
 * IFormTemplateSettings rather than an ISAPI-prefixed type.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Define validation for the aggregate FormSetings (value object)
    /// </summary>
    [RegisterAggregateValidator(typeof(IFormTemplateSettings))]
    public class FormTemplateSettingsAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// The company file is set in the constructor and used on each call to create the service.
        /// </summary>
        private ICompanyFile _companyFile;

        public FormTemplateSettingsAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validate FormSettings
        /// </summary>
        /// <param name="aggregateRoot">FormSettings</param>
        /// <param name="dataSession">A session for interacting with data</param>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The cast throws InvalidCastException if the created service is not an
            // ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

                // The service's sequence is returned as is, not copied into a list.
                return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
