using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for <see cref="ISAPIElectronicReportingSpecification"/> class
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIElectronicReportingSpecification))]
    public class ElectronicReportingSpecificationAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and used both to create the service and as the
        /// context for the Validate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public ElectronicReportingSpecificationAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Performs Aggregate validation of <see cref="ISAPIElectronicReportingSpecification"/> class.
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

            // Only the root goes through plain Validate; no child checks are added here.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
