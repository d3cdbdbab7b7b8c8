/*
 * Validates an inventory transaction by running only the service's aggregate check on the root and
 * returning those results in a new list. The attribute registers the class for
 * ISAPIInventoryTransaction. The root is never cast, so this code accepts any aggregate root.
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

    [RegisterAggregateValidator(typeof(ISAPIInventoryTransaction))]
    public class InventoryTransactionAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public InventoryTransactionAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The cast throws InvalidCastException if the created service does not implement
            // ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // isCreateOperation is always false. The root is the only object checked, and no lines
            // or children are visited here.
            var aggregateValidationResult = saPIValidationService.ValidateAggregate(
                                                                aggregateRoot,
                                                                isCreateOperation: false,
                                                                companyFile: _companyFile,
                                                                dataSession: dataSession);

            // The results are copied into a List, so the caller gets a list rather than the
            // sequence the service returned.
            validationResults.AddRange(aggregateValidationResult);

            return validationResults;
        }
    }
}
