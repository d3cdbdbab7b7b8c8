using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for the <see cref="ISAPIPayrollSettings"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPayrollSettings))]
    public class PayrollSettingsAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and handed to the validation service both when it is
        /// created and when ValidateAggregate is called.
        /// </summary>
        private ICompanyFile _companyFile;

        public PayrollSettingsAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and all its children for an <see cref="ISAPIPayrollSettings"/>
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
            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The false argument is passed straight to the service; the aggregate walk is left to
            // the service, and nothing is added here.
            return validationService.ValidateAggregate(aggregateRoot,false, _companyFile, dataSession);
        }
    }
}
