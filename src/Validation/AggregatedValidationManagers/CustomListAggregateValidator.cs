/*
 * Delegates validation of a custom list aggregate to the validation service that the company
 * file's application creates, and returns its results unchanged.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Declares ISAPICustomList as the aggregate type served by this validator.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICustomList))]
    public class CustomListAggregateValidator : ISAPIAggregateValidator
    {
        private VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public CustomListAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // Nothing is cached: each call creates the service and runs its ValidateAggregate with
            // false as the second argument.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).ValidateAggregate(aggregateRoot, false, _companyFile,
                dataSession);
        }
    }
}
