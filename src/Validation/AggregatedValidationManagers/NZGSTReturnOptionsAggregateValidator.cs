/*
 * Validates an ISAPINZGSTReturnOptions aggregate by delegating to the company file's validation
 * service and returning its results.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;
using IValidationResult = VALNEVIK.Huxley.API.Core.Validation.IValidationResult;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPINZGSTReturnOptions))]
    public class NZGSTReturnOptionsAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Declared with the short ICompanyFile name through the VALNEVIK.Huxley.API.Core using. It
        /// is not readonly, but only the constructor assigns it.
        /// </summary>
        private ICompanyFile _companyFile;

        public NZGSTReturnOptionsAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // Passes the root uncast, with false as the second argument, plus the company file and
            // the data session.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
