/*
 * Validates the category register aggregate by passing the root to the validation service's
 * aggregate-level check. It returns that result directly and adds no further checks.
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
    /// The attribute registers this class as the aggregate validator for ISAPICategoryRegister
    /// roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICategoryRegister))]
    public class CategoryRegisterAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// The company file is set once in the constructor and used on each call to create the
        /// service.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public CategoryRegisterAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The cast throws InvalidCastException if the created service is not an
            // ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
