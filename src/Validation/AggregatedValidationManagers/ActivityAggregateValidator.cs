/*
 * Validates an activity aggregate by passing its root to the validation service's single-object
 * Validate method; no nested objects are visited here.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( ISAPIActivity ) )]
    public class ActivityAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public ActivityAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The service is created per call from the stored company file, and its results are
            // returned directly without being copied into a list.
            return ((ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile )).Validate( aggregateRoot, _companyFile, dataSession );
        }
    }
}
