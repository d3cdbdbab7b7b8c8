/*
 * Validates a location and its address as one aggregate. The validation service runs once on each,
 * and both result sets are merged into one list, with the location's results first.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using global::System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;

    /// <summary>
    ///  Validate Location with its Address sub-field
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPILocation))]
    public class LocationAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once by the constructor. It is used for both Validate calls, to create the service
        /// and as context.
        /// </summary>
        private ICompanyFile _companyFile;

        /// <inheritdoc />
        public LocationAggregateValidator(ICompanyFile companyFile)
        {
            // There is no null check. A null company file fails with NullReferenceException when
            // the service is created.
            _companyFile = companyFile;
        }

        /// <inheritdoc />
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // Collects the results of both checks in call order.
            var validationResults = new List<IValidationResult>();
            // A new service is created per call. The cast throws InvalidCastException if the
            // service lacks ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The cast is to ILocation, not the ISAPILocation named in the attribute. A root
            // lacking ILocation throws InvalidCastException here.
            var location = (ILocation)aggregateRoot;

            validationResults.AddRange(validationService.Validate(location, _companyFile, dataSession));
            // The address is checked by a second, separate call, and its results follow the
            // location's.
            validationResults.AddRange(validationService.Validate(location.Address, _companyFile, dataSession));

            // The returned list holds the location's results, then the address's.
            return validationResults;
        }
    }
}
