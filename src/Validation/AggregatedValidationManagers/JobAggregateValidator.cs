/*
 * Validates a job by running the service's Validate on the root alone and returning the results in
 * a new list. The attribute registers the class for ISAPIJob, and no related objects are visited.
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

    [RegisterAggregateValidator(typeof(ISAPIJob))]
    public class JobAggregateValidator : ISAPIAggregateValidator
    {
        private readonly ICompanyFile _companyFile;

        public JobAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A root that is not an IJob throws InvalidCastException here, before the service is
            // created.
            var jobInfo = (IJob)aggregateRoot;
            var completeValidationResult = new List<IValidationResult>();
            // The cast throws InvalidCastException if the created service does not implement
            // ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(_companyFile);

            // Only the job itself is checked, through Validate rather than ValidateAggregate, so
            // isCreateOperation plays no part.
            var aggregateValidationResult = validationService.Validate(jobInfo, _companyFile, dataSession);
            completeValidationResult.AddRange(aggregateValidationResult);

            return completeValidationResult;
        }
    }
}
