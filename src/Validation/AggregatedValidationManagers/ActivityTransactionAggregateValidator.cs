/*
 * Validates an activity transaction aggregate by passing its root to the validation service's
 * single-object Validate method, with no nested objects visited separately.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Core.Managers;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( ISAPIActivityTransaction ) )]
    public class ActivityTransactionAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public ActivityTransactionAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The service is created per call from the stored company file, and the data session
            // is passed through unchanged. Its results are returned as they are.
            return ((ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile )).Validate( aggregateRoot, _companyFile, dataSession );
        }
    }
}
