/*
 * Validates an identifier sequence by running the validation service's aggregate-level check on
 * the root. The results are copied into a new list, which is returned. No checks specific to
 * identifier sequences are added beyond the service's own.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Define validation for the IdentifierSequence Aggregate
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIIdentifierSequence))]
    public class IdentifierSequenceAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// The company file is set once in the constructor. It supplies the application and the
        /// validation context.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public IdentifierSequenceAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validate IdentifierSequence
        /// </summary>
        /// <param name="aggregateRoot">IdentifierSequence</param>
        /// <param name="dataSession">A session for interacting with data</param>
        /// <returns>IValidationResult</returns>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var completeValidationResult = new List<IValidationResult>();

            // A new service is created for each call. The cast throws InvalidCastException if that
            // service is not an ISAPIValidationService.
            var validatationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            var baseValidationResult = validatationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);

            // Copying with AddRange enumerates the service sequence once, so the caller gets a
            // materialised list.
            completeValidationResult.AddRange(baseValidationResult);

            return completeValidationResult;
        }
    }
}
