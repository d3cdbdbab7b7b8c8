/*
 * Validates an expense payroll category by passing the root to the validation service and
 * returning its results. The attribute registers the class for ISAPIExpensePayrollCategory, and no
 * lines or children are visited.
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

    [RegisterAggregateValidator(typeof(ISAPIExpensePayrollCategory))]
    public class ExpensePayrollCategoryAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public ExpensePayrollCategoryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The service is created for each call. The direct cast throws InvalidCastException if
            // the service does not implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // The root is validated as an IAggregateRoot without a cast, and the service's results
            // are returned as they are.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
