/*
 * Validates a sub-periodic schedule by delegating to ValidateAggregate on a validation service
 * taken from the company file's application. False is passed as the second argument. There are no
 * per-line checks, and the returned sequence is the service's own.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPISubPeriodicSchedule))]
    public class SubPeriodicScheduleAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public SubPeriodicScheduleAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var service = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);
            return service.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
