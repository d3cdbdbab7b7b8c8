using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for the <see cref="ISAPIItemActivity"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIItemActivity))]
    public class ItemActivityAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and used both to create the validation service and as
        /// the context for the Validate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public ItemActivityAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and its children for an <see cref="ISAPIItemActivity"/>.
        /// </summary>
        /// <returns>Results of the validation.</returns>
        /// <param name="aggregateRoot">
        /// The aggregate root.
        /// </param>
        /// <param name="dataSession">
        /// The data Session.
        /// </param>
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            //Create container for all results
            List<IValidationResult> allResults = new List<IValidationResult>();

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            //Cast to IItemActivity
            IItemActivity itemActivity = (IItemActivity)aggregateRoot;

            //Add all validation results to all results container
            allResults.AddRange(validationService.Validate(itemActivity, _companyFile, dataSession));

            // The list holds only the results for the item activity itself, because no child
            // objects are validated separately here.
            return allResults;
        }
    }
}
