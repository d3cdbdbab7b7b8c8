/*
 * Validates an activity slip aggregate by passing its root to the validation service's
 * single-object Validate method, with no child objects visited separately.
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
    [RegisterAggregateValidator( typeof( ISAPIActivitySlip ) )]
    public class ActivitySlipAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public ActivitySlipAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The service is created per call from the stored company file, and its results go
            // straight back to the caller without being gathered into a list.
            return ((ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile )).Validate( aggregateRoot, _companyFile, dataSession );
        }
    }
}
