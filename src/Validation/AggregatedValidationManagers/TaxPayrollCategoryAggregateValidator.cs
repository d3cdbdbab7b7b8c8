/*
 * Validates a tax payroll category with the service's Validate rather than ValidateAggregate, so
 * the root is checked the way the other validators check a single line or entity. No children are
 * visited, and the service's results are returned directly.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPITaxPayrollCategory))]
    public class TaxPayrollCategoryAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public TaxPayrollCategoryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var service = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);
            return service.Validate(aggregateRoot, _companyFile, dataSession);
        }
    }
}
