/*
 * Forwards validation of ISAPIIBoxSuperannuationFund aggregates to the validation service created
 * from the company file, and returns its results.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Registers the class for ISAPIIBoxSuperannuationFund from the PayrollAU entities namespace.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIIBoxSuperannuationFund))]
    public class IBoxSuperannuationFundAggregateValidator : ISAPIAggregateValidator
    {
        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public IBoxSuperannuationFundAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            // Kept as given, without a null check.
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot,
            IDataSession dataSession)
        {
            // The root passes through uncast, with false as the second argument and the caller's
            // data session.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile)
                .ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
