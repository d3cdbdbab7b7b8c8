/*
 * Validates an inventory pool aggregate by running the company file's validation service over it.
 * The results are copied into a new list, which is returned.
 */
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPIInventoryPool))]
    public class InventoryPoolAggregateValidator : ISAPIAggregateValidator
    {

        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public InventoryPoolAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // Created empty; it ends up holding exactly the service's results, in the same order.
            List<IValidationResult> validationResults = new List<IValidationResult>();

            IEnumerable<IValidationResult> entityValidationResults = _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);

            // AddRange enumerates the sequence now, so any deferred work in it runs during this
            // call rather than when the caller iterates.
            validationResults.AddRange(entityValidationResults);

            return validationResults;            
        }
    }
}
