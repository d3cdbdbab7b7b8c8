/*
 * Validates an exempt payroll category map by passing the root to the validation service and
 * returning its results. The attribute registers the class for ISAPIExemptPayrollCategoryMap, and
 * no child objects are visited.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;

    [RegisterAggregateValidator(typeof(ISAPIExemptPayrollCategoryMap))]
    public class ExemptPayrollCategoryMapAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public ExemptPayrollCategoryMapAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A fresh service is created for each call. The cast throws InvalidCastException if
            // that service does not implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // Only the root is checked, through Validate rather than ValidateAggregate, and the
            // service's results are returned without copying.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
