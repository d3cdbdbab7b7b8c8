/*
 * Validates a custom form by casting the aggregate root to the ICustomForm alias from
 * API.Entities. It then passes the form to the validation service's ValidateAggregate with false,
 * the company file and the data session.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.API;
using ICustomForm = VALNEVIK.Huxley.API.Entities.ICustomForm;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Registered for ISAPICustomForm.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICustomForm))]
    public class CustomFormAggregateValidator : ISAPIAggregateValidator
    {
        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public CustomFormAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }
        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A root that is not an ICustomForm throws InvalidCastException at this cast rather
            // than inside the service.
            var sapiCustomForm = (ICustomForm) aggregateRoot;
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile)
                .ValidateAggregate(sapiCustomForm, false, _companyFile, dataSession);
        }
    }
}
