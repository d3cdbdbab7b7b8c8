/*
 * Validates a cash receipt event template. It runs the aggregate-level check on the root, then
 * validates each template line, and returns all results in one list. The receipt event validator
 * also checks each line's tax transaction and the payment banking details, but neither is checked
 * for templates here.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// The attribute registers this class as the aggregate validator for
    /// ISAPICashReceiptEventTemplate roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICashReceiptEventTemplate))]
    public class CashReceiptEventTemplateAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public CashReceiptEventTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();

            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // The root-level results come first in the returned list.
            IEnumerable<IValidationResult> baseResults = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(baseResults);

            // This cast throws InvalidCastException if the root is not an
            // ISAPICashReceiptEventTemplate.
            ISAPICashReceiptEventTemplate cashReceiptEvent = (ISAPICashReceiptEventTemplate)aggregateRoot;
            foreach (ICashReceiptEventLineTemplateBase line in cashReceiptEvent.Lines)
            {
                // Each line is validated with the same company file and session. With no lines,
                // only the root-level results are returned.
                IEnumerable<IValidationResult> lineResults = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(lineResults);
            }
            return results;
        }
    }
}
