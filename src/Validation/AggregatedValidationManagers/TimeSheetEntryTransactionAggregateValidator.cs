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
    /// Performs aggregate validations for the <see cref="ISAPITimeSheetEntryTransaction"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPITimeSheetEntryTransaction))]
    public class TimeSheetEntryTransactionAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and used both to create the service and as the
        /// context for every validation call.
        /// </summary>
        private ICompanyFile _companyFile;

        public TimeSheetEntryTransactionAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }



        /// <summary>
        /// Validates the aggregate root and all its children for an <see cref="ISAPITimeSheetEntryTransaction"/>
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
            //Create container for all results;
            List<IValidationResult> allResults = new List<IValidationResult>();

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The aggregate-level results go in first; the lines are then validated one by one
            // below, so their results follow.
            allResults.AddRange(validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession));

            // This cast throws InvalidCastException if a root of another type is passed in; the
            // registration attribute ties this validator to ISAPITimeSheetEntryTransaction.
            ISAPITimeSheetEntryTransaction transaction = (ISAPITimeSheetEntryTransaction)aggregateRoot;

            //Add all validation results to all results container
            foreach (var line in transaction.Lines)
            {
                // Each line's results are appended in line order; an empty Lines collection leaves
                // only the aggregate results.
                allResults.AddRange(validationService.Validate(line, _companyFile, dataSession));
            }

            return allResults;
        }
    }
}
