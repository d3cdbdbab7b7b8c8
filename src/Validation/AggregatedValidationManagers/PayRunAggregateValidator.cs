/*
 * Validates a pay run by building a ValidationContext from the company file and passing the root
 * to the validation service's Validate overload that takes a context, rather than to
 * ValidateAggregate; no children are visited.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for PayRun aggregate. Invokes aggregate validation. Had no children to validate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPayRun))]
    public class PayRunAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PayRunAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // If the company file does not implement IIntCompanyFile, the as-cast hands null to
            // the ValidationContext constructor.
            ValidationContext validationContext = new ValidationContext(_companyFile as VALNEVIK.Huxley.API.Core.IIntCompanyFile);

            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            // Returns the service's results for the root directly, without collecting them into a
            // list.
            return validationService.Validate(aggregateRoot, _companyFile, dataSession, validationContext);
        }
    }
}
