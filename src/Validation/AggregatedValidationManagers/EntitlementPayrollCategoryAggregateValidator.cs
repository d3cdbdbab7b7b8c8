/*
 * Validates an entitlement payroll category by passing the root straight to the validation service
 * and returning its results. No child objects are visited. The attribute registers the class for
 * ISAPIEntitlementPayrollCategory.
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

    [RegisterAggregateValidator(typeof(ISAPIEntitlementPayrollCategory))]
    public class EntitlementPayrollCategoryAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public EntitlementPayrollCategoryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The direct cast throws InvalidCastException if the created service does not
            // implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // The root goes in as an IAggregateRoot without a cast, and the service's results are
            // returned as they are rather than copied into a list.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
