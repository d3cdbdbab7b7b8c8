using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validations for the <see cref="ISAPITimesheetEntry"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPITimesheetEntry))]
    public class TimesheetEntryAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and used both to create the service and as the
        /// context for the ValidateAggregate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public TimesheetEntryAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }



        /// <summary>
        /// Validates the aggregate root and the aggregate roots child objects for <see cref="ISAPITimesheetEntry"/>.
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
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // Validation is delegated entirely to the service's ValidateAggregate with false; no
            // separate line validation is done here.
            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
