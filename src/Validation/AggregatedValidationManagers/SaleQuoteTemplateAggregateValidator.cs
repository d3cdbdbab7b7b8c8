/*
 * Validates a sale quote template by running ValidateAggregate on the root and then validating
 * each line of the template. Lines that implement ITaxableLine and have a non-null tax transaction
 * also have that transaction validated. The results are combined in one list, base results first.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPISaleQuoteTemplate))]
    public class SaleQuoteTemplateAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public SaleQuoteTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            var sapiValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);

            var baseValidationResults = sapiValidationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            validationResults.AddRange(baseValidationResults);

            // The lines are visited in the collection's enumeration order, which sets the order of
            // the results after the base ones.
            foreach (var line in ((ISAPISaleQuoteTemplate)aggregateRoot).Lines)
            {
                var lineResults = sapiValidationService.Validate(line, _companyFile, dataSession);
                validationResults.AddRange(lineResults);

                // Both checks are needed because the 'as' cast gives null for non-taxable lines,
                // and a taxable line may still have no tax transaction.
                var taxableLine = line as ITaxableLine;
                if (taxableLine != null && taxableLine.TaxTransaction != null)
                {
                    var taxResults = sapiValidationService.Validate(taxableLine.TaxTransaction, _companyFile, dataSession);
                    validationResults.AddRange(taxResults);
                }
            }

            return validationResults;
        }
    }
}
