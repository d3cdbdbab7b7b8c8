using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validations for the <see cref="ISAPICurrency"/> interface.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICurrency))]
    public class CurrencyAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and used both to create the service and as the
        /// context for the ValidateAggregate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public CurrencyAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and the aggregate roots child objects for <see cref="ISAPICurrency"/>.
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
            // The list is filled only from the single ValidateAggregate call below and then
            // returned.
            List<IValidationResult> allResults = new List<IValidationResult>();

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The false argument is passed straight to the service; a currency has no children
            // validated here, so these are the only results.
            allResults.AddRange(validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession));

            //Currency No Children so just return root aggregate validation
            return allResults;
        }
    }
}
