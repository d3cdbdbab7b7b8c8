using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregated validation for the <see cref="ISAPITransferMoneyEvent"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof (ISAPITransferMoneyEvent))]
    public class TransferMoneyEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once in the constructor and used both to create the service and as the context for
        /// the ValidateAggregate call.
        /// </summary>
        private readonly ICompanyFile _companyFile;

        public TransferMoneyEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>
        /// Performs aggregated validation for an <see cref="ISAPITransferMoneyEvent"/>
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
            //Create validation service.
            var validationService = (ISAPIValidationService) _companyFile.Application.CreateService<IValidationService>(_companyFile);

            //Validate
            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
