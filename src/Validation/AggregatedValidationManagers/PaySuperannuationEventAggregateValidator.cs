using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for the <see cref="ISAPIPaySuperannuationEvent"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPaySuperannuationEvent))]
    public class PaySuperannuationEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once in the constructor and used both to create the service and as the context for
        /// each Validate call.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public PaySuperannuationEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and its children for an <see cref="ISAPIPaySuperannuationEvent"/>.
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
            //Create container for all results;
            var allResults = new List<IValidationResult>();

            //Create validation service.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The root goes through plain Validate, not ValidateAggregate, so its lines are
            // checked only by the loop below.
            IEnumerable<IValidationResult> rootResults = validationService.Validate(aggregateRoot, _companyFile, dataSession);
            allResults.AddRange(rootResults);

            ISAPIPaySuperannuationEvent payrollSettings = (ISAPIPaySuperannuationEvent)aggregateRoot;

            // The variable name says payrollSettings, but it holds the superannuation event
            // itself. Each line's results are appended in line order; no lines means only root
            // results are returned.
            foreach (IPaySuperannuationEventLine line in payrollSettings.Lines)
            {
                IEnumerable<IValidationResult> results = validationService.Validate(line, _companyFile, dataSession);
                allResults.AddRange(results);
            }

            return allResults;
        }
    }
}
