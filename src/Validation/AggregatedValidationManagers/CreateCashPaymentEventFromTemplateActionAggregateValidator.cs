/*
 * Validates a create-cash-payment-from-template action by handing the whole aggregate root to the
 * validation service and returning the service's results unchanged.
 */
namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.API;
    using System.Collections.Generic;

    /// <summary>
    ///  A validator for a <see cref="ISAPICreateCashPaymentEventFromTemplateAction"/> aggregate object.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICreateCashPaymentEventFromTemplateAction))]
    public class CreateCashPaymentEventFromTemplateActionAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// This is the only state the class holds. It is set once by the constructor and used on
        /// every call, both to create the service and as the context passed to it.
        /// </summary>
        private ICompanyFile _companyFile;

        /// <inheritdoc />
        public CreateCashPaymentEventFromTemplateActionAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <inheritdoc />
        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A new service is created on each call. The cast throws InvalidCastException if the
            // created service does not also implement ISAPIValidationService.
            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // Uses the service's ValidateAggregate overload rather than Validate, passing the
            // literal false through as its second argument.
            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
