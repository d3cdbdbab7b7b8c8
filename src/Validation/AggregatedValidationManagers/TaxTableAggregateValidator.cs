/*
 * Validates a tax table by running the service's Validate on the root, not ValidateAggregate, and
 * then validating each of its tax lines. All results are gathered into one list: the table's own
 * results first, then each tax line's results in enumeration order.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPITaxTable))]
    public class TaxTableAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public TaxTableAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            var sapiValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);

            var baseValidationResults = sapiValidationService.Validate(aggregateRoot, _companyFile, dataSession);
            validationResults.AddRange(baseValidationResults);

            // The table's rows come from TaxLines, not Lines. An empty TaxLines collection leaves
            // only the root's results. Because the cast happens after the root is validated, a
            // root of the wrong type throws at this point.
            foreach (var line in ((ISAPITaxTable)aggregateRoot).TaxLines)
            {
                var lineResults = sapiValidationService.Validate(line, _companyFile, dataSession);
                validationResults.AddRange(lineResults);
            }

            return validationResults;
        }
    }
}
