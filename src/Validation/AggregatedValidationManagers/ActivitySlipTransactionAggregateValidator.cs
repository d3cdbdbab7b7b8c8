/*
 * Validates an activity slip transaction aggregate by passing its root to the validation service's
 * single-object Validate method; no child objects are visited here.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( ISAPIActivitySlipTransaction ) )]
    public class ActivitySlipTransactionAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public ActivitySlipTransactionAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The service is created per call from the stored company file, and the results it
            // returns are passed back to the caller unchanged.
            return ((ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile )).Validate( aggregateRoot, _companyFile, dataSession );
        }
    }
}
