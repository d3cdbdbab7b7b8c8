/*
 * Validates a sale event template by first running ValidateAggregate on the root, then validating
 * each template line on its own. Unlike the sale event validator, it does not check tax
 * transactions. All results are gathered into one list, base results first.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPISaleEventTemplate))]
    public class SaleEventTemplateAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public SaleEventTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            var sapiValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);

            var baseValidationResults = sapiValidationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            validationResults.AddRange(baseValidationResults);

            // The root is cast to ISAPISaleEventTemplate only here, after the base validation has
            // run. An empty Lines collection leaves only the base results in the list.
            foreach (var line in ((ISAPISaleEventTemplate)aggregateRoot).Lines)
            {
                var lineResults = sapiValidationService.Validate(line, _companyFile, dataSession);
                validationResults.AddRange(lineResults);
            }

            return validationResults;
        }
    }
}
