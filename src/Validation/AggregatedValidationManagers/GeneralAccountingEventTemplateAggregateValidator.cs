/*
 * Validates a general accounting event template: the root goes through the service's aggregate
 * check, then each template line through Validate. The results are gathered in that order into one
 * list. Unlike the event validator, nothing is checked below the lines. The attribute registers
 * the class for ISAPIGeneralAccountingEventTemplate.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Templates;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using VALNEVIK.Huxley.Services.Validation.ValidationServices;

    [RegisterAggregateValidator(typeof(ISAPIGeneralAccountingEventTemplate))]
    public class GeneralAccountingEventTemplateAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public GeneralAccountingEventTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The cast throws InvalidCastException if the created service does not implement
            // ISAPIValidationService.
            var saPIValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<
                IValidationService>(validationCompanyResource: _companyFile);

            // A root that is not an IGeneralAccountingEventTemplate throws InvalidCastException
            // here, before any validation.
            var saPIGeneralAccountingEventTemplate = (IGeneralAccountingEventTemplate)aggregateRoot;
            // isCreateOperation is always false, so this code gives the aggregate check no way to
            // tell a new template from an existing one.
            var validationResult = saPIValidationService.ValidateAggregate(
                aggregateRoot,
                isCreateOperation: false,
                companyFile: _companyFile,
                dataSession: dataSession);

            validationResults.AddRange(validationResult);

            // With an empty Lines collection only the root results are returned; a null Lines
            // makes the foreach throw NullReferenceException.
            foreach (var accountingEventLine in saPIGeneralAccountingEventTemplate.Lines)
            {
                var result = saPIValidationService.Validate(accountingEventLine, _companyFile, dataSession);
                validationResults.AddRange(result);
            }

            return validationResults;
        }
    }
}
