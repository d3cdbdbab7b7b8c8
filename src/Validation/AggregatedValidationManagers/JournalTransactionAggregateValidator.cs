/*
 * Validates a journal transaction: the service's aggregate check runs on the root, then each
 * journal line goes through Validate. All results are gathered into one list with the root results
 * first. The attribute registers the class for ISAPIJournalTransaction, the same type the root is
 * cast to.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;

    [RegisterAggregateValidator(typeof(ISAPIJournalTransaction))]
    public class JournalTransactionAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public JournalTransactionAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The cast throws InvalidCastException if the created service does not implement
            // ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(validationCompanyResource: _companyFile);
            // A root that is not an ISAPIJournalTransaction throws InvalidCastException before any
            // validation runs.
            var saPIJournalTransaction = (ISAPIJournalTransaction)aggregateRoot;

            // The false argument is isCreateOperation, so the aggregate check is never told this
            // is a create.
            var validationResult = saPIValidationService.ValidateAggregate(
                                    aggregateRoot,
                                    false,
                                    _companyFile,
                                    dataSession);

            validationResults.AddRange(validationResult);

            foreach (var journalLine in saPIJournalTransaction.JournalLines)
            {
                var result = saPIValidationService.Validate(journalLine, _companyFile, dataSession);
                validationResults.AddRange(result);
            }

            return validationResults;
        }
    }
}
