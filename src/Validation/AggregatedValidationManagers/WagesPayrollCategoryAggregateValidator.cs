/*
 * Validates a wages payroll category by passing the root straight to the validation service and
 * returning its results. The attribute registers the class for ISAPIWagesPayrollCategory, and no
 * child objects are visited.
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

    [RegisterAggregateValidator(typeof(ISAPIWagesPayrollCategory))]
    public class WagesPayrollCategoryAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public WagesPayrollCategoryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A new service is created for each call. The cast throws InvalidCastException if that
            // service does not implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // The root is validated as an IAggregateRoot without a cast, and the results are
            // returned without being copied into a list.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
