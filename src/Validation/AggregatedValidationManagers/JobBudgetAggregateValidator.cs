/*
 * Validates a job budget by running the service's Validate on the root alone and returning the
 * results in a new list. The attribute registers the class for ISAPIJobBudget, and nothing beneath
 * the root is visited.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;

    [RegisterAggregateValidator(typeof(ISAPIJobBudget))]
    public class JobBudgetAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public JobBudgetAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A root that is not an IJobBudget throws InvalidCastException here, before the
            // service is created.
            var jobBudgetInfo = (IJobBudget)aggregateRoot;
            var completeValidationResult = new List<IValidationResult>();
            // The direct cast throws InvalidCastException if the created service does not
            // implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // Only the budget itself is checked, through Validate, and these results are the whole
            // output.
            var aggregateValidationResult = validationService.Validate(jobBudgetInfo, _companyFile, dataSession);
            completeValidationResult.AddRange(aggregateValidationResult);

            return completeValidationResult;
        }
    }
}
