/*
 * Validates a cash payment event template. It runs the aggregate-level check on the root, then
 * validates each template line, and returns every result together in one list. Template lines have
 * no tax-transaction check here, unlike the lines of the event validator.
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
    /// ISAPICashPaymentEventTemplate roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICashPaymentEventTemplate))]
    public class CashPaymentEventTemplateAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public CashPaymentEventTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();

            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // The root-level results go into the list before any line results.
            IEnumerable<IValidationResult> baseResults = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(baseResults);

            // This cast throws InvalidCastException if the root is not an
            // ISAPICashPaymentEventTemplate.
            ISAPICashPaymentEventTemplate cashPaymentEvent = (ISAPICashPaymentEventTemplate)aggregateRoot;

            foreach (ICashPaymentEventLineTemplateBase line in cashPaymentEvent.Lines)
            {
                // Each line is validated on its own with the company file and session. A template
                // with no lines returns only the root-level results.
                IEnumerable<IValidationResult> lineResults = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(lineResults);
            }
            return results;
        }
    }
}
