using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validation for the <see cref="ISAPIPayLiabilityEvent"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPayLiabilityEvent))]
    public class PayLiabilityEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once in the constructor and used both to create the validation service and as the
        /// context for every Validate call.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public PayLiabilityEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Validates the aggregate root and its children for an <see cref="ISAPIPayLiabilityEvent"/>.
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

            // The root goes through ValidateAggregate with false, and the lines below are then
            // validated separately; all results are kept in one list.
            allResults.AddRange(validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession));

            ISAPIPayLiabilityEvent payLiabilityEvent = (ISAPIPayLiabilityEvent)aggregateRoot;

            // Each line is validated as an IPayLiabilityEventLineBase and its results follow the
            // root results in line order; an empty Lines collection adds nothing.
            foreach (IPayLiabilityEventLineBase line in payLiabilityEvent.Lines)
            {
                IEnumerable<IValidationResult> results = validationService.Validate(line, _companyFile, dataSession);
                allResults.AddRange(results);
            }

            return allResults;
        }
    }
}
