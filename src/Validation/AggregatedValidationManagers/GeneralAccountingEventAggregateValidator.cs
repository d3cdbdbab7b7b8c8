/*
 * Validates a general accounting event in three layers: the root through the service's aggregate
 * check, each line through Validate, and each line's tax transaction when one is set. Results go
 * into one list in that order. Each line's own results are followed directly by its tax
 * transaction's results before the next line begins. The attribute registers the class for
 * ISAPIGeneralAccountingEvent.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using VALNEVIK.Huxley.Services.Validation.ValidationServices;

    [RegisterAggregateValidator(typeof(ISAPIGeneralAccountingEvent))]
    public class GeneralAccountingEventAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public GeneralAccountingEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The direct cast throws InvalidCastException if the created service does not
            // implement ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(validationCompanyResource: _companyFile);

            // The cast throws InvalidCastException for a root that is not an
            // IGeneralAccountingEvent, and this happens before any validation runs.
            var saPIGeneralAccountingEvent = (IGeneralAccountingEvent)aggregateRoot;
            // isCreateOperation is always false here, whatever operation triggered the validation.
            var validationResult = saPIValidationService.ValidateAggregate(
                aggregateRoot,
                isCreateOperation: false,
                companyFile: _companyFile,
                dataSession: dataSession);

            validationResults.AddRange(validationResult);

            foreach (var accountingEventLine in saPIGeneralAccountingEvent.Lines)
            {
                var result = saPIValidationService.Validate(accountingEventLine, _companyFile, dataSession);
                validationResults.AddRange(result);

                // A line with no tax transaction skips only this step; its own results have
                // already been added.
                if (accountingEventLine.TaxTransaction != null)
                {
                    var taxTransactionResult = saPIValidationService.Validate(
                        accountingEventLine.TaxTransaction,
                        _companyFile,
                        dataSession);
                    validationResults.AddRange(taxTransactionResult);
                }
            }

            return validationResults;
        }
    }
}
