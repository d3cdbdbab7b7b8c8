/*
 * Validates an inventory adjustment event: the service's aggregate check runs on the root, then
 * each adjustment line goes through Validate. All results are gathered into one list with the root
 * results first and the line results following in enumeration order. The attribute registers the
 * class for ISAPIInventoryAdjustmentEvent.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using VALNEVIK.Huxley.Services.Validation.ValidationServices;

    [RegisterAggregateValidator(typeof(ISAPIInventoryAdjustmentEvent))]
    public class InventoryAdjustmentAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public InventoryAdjustmentAggregateValidator(ICompanyFile companyFile)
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

            // A root that is not an IInventoryAdjustmentEvent throws InvalidCastException here,
            // before any validation runs.
            var inventoryAdjustmentEvent = (IInventoryAdjustmentEvent)aggregateRoot;
            // isCreateOperation is always passed as false.
            var validationResult = saPIValidationService.ValidateAggregate(
                aggregateRoot,
                isCreateOperation: false,
                companyFile: _companyFile,
                dataSession: dataSession);

            validationResults.AddRange(validationResult);

            // An empty Lines collection leaves only the root results; a null Lines makes the
            // foreach throw NullReferenceException.
            foreach (var adjustmentEventLine in inventoryAdjustmentEvent.Lines)
            {
                var result = saPIValidationService.Validate(adjustmentEventLine, _companyFile, dataSession);
                validationResults.AddRange(result);
            }

            return validationResults;
        }
    }
}
