/*
 * Validates an inventory move event: the service's aggregate check runs on the root, then each
 * move line goes through Validate. The results are gathered into one list in that order. The
 * attribute registers the class for ISAPIInventoryMoveEvent.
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

    [RegisterAggregateValidator(typeof(ISAPIInventoryMoveEvent))]
    public class InventoryMoveEventAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public InventoryMoveEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The direct cast throws InvalidCastException if the created service does not
            // implement ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // A root that is not an IInventoryMoveEvent throws InvalidCastException here, before
            // any validation.
            var inventoryMoveEvent = (IInventoryMoveEvent)aggregateRoot;

            // isCreateOperation is always false in this call.
            var aggregateValidationResult = saPIValidationService.ValidateAggregate(
                    aggregateRoot,
                    isCreateOperation: false,
                    companyFile: _companyFile,
                    dataSession: dataSession);

            validationResults.AddRange(aggregateValidationResult);

            // validate lines
            foreach (var moveLine in inventoryMoveEvent.Lines)
            {
                var lineValidationResult = saPIValidationService.Validate(
                moveLine,
                _companyFile,
                dataSession);

                validationResults.AddRange(lineValidationResult);
            }

            return validationResults;
        }
    }
}
