/*
 * Validates a superannuation expense payroll category by handing the aggregate root to the
 * validation service's Validate method and returning the service's results unchanged.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using System.Collections.Generic;

    /// <summary>
    /// A validator for a <see cref="ISAPISuperannuationExpensePayrollCategory"/> aggregate object.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPISuperannuationExpensePayrollCategory))]
    public class SuperannuationExpensePayrollCategoryAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Assigned once at construction. It obtains the service and is that service's context
        /// argument on every call.
        /// </summary>
        private ICompanyFile _companyFile;

        /// <inheritdoc />
        public SuperannuationExpensePayrollCategoryAggregateValidator(ICompanyFile companyFile)
        {
            // There is no null guard. A null value throws NullReferenceException when the service
            // is created.
            _companyFile = companyFile;
        }

        /// <inheritdoc />
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A new service is created per call. The cast throws InvalidCastException unless it
            // implements ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // The root alone is passed to Validate; no nested object is visited here.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
