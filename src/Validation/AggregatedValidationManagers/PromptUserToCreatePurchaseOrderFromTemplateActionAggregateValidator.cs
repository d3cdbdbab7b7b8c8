/*
 * Validates an ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction root through one call to the
 * validation service's aggregate check, with the boolean argument false, the stored company file
 * and the given data session, returning the service's results directly without visiting any
 * children.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// The attribute ties this class to the aggregate interface whose roots it validates.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction))]
    public class PromptUserToCreatePurchaseOrderFromTemplateActionAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PromptUserToCreatePurchaseOrderFromTemplateActionAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
