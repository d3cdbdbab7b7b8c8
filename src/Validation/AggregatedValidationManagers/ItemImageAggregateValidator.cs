/*
 * Validates an item image by running only the service's aggregate check on the root and returning
 * those results in a new list. The attribute registers the class for ISAPIItemImage, and the root
 * is never cast.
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

    [RegisterAggregateValidator(typeof(ISAPIItemImage))]
    public class ItemImageAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public ItemImageAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var completeValidationResult = new List<IValidationResult>();
            // The service is created per call. The cast throws InvalidCastException if it does not
            // implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // The second argument is isCreateOperation, passed positionally as false, so this
            // check never treats the image as a new one.
            var accountAggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            // Copying the results into a List gives the caller a list rather than the service's
            // own sequence.
            completeValidationResult.AddRange(accountAggregateResult);

            return completeValidationResult;
        }
    }
}
