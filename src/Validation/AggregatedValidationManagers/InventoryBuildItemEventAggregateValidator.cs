/*
 * Validates an inventory build item event by running the service's aggregate check on the root and
 * then Validate on each build line. All results are returned in one list with the root results
 * first. The attribute registers the class for ISAPIBuildItemEvent, while the code reads the root
 * through IBuildItemEvent.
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

    [RegisterAggregateValidator(typeof(ISAPIBuildItemEvent))]
    public class InventoryBuildItemEventAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public InventoryBuildItemEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // A new service is created per call. The cast throws InvalidCastException if it does
            // not implement ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // Any root that does not implement IBuildItemEvent throws InvalidCastException before
            // validation starts.
            var inventoryBuildItemEvent = (IBuildItemEvent)aggregateRoot;

            // isCreateOperation is fixed at false for every call.
            var aggregateValidationResult = saPIValidationService.ValidateAggregate(
                    aggregateRoot,
                    isCreateOperation: false,
                    companyFile: _companyFile,
                    dataSession: dataSession);

            validationResults.AddRange(aggregateValidationResult);

            // validate lines
            foreach (var buildLine in inventoryBuildItemEvent.Lines)
            {
                var lineValidationResult = saPIValidationService.Validate(
                    buildLine,
                    _companyFile,
                    dataSession);

                validationResults.AddRange(lineValidationResult);
            }

            return validationResults;
        }
    }
}
