/*
 * Validates a unit of measure aggregate by delegating to the company file's validation service,
 * adding nothing and filtering nothing.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Declares ISAPIUnitOfMeasure as the aggregate type for this validator.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIUnitOfMeasure))]
    public class UnitOfMeasureAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Only the constructor writes this field.
        /// </summary>
        private VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public UnitOfMeasureAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // Passes the root uncast with false as the second argument, then the same company file
            // the service came from and the caller's data session.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
