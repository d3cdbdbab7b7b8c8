/*
 * Validates an account identifier sequence aggregate by handing the whole root to the validation
 * service's aggregate-level method instead of visiting its parts here.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core.Managers;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator( typeof( ISAPIAccountIdentifierSequence ) )]
    public class AccountIdentifierSequenceAggregateValidator : API.ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;
        public AccountIdentifierSequenceAggregateValidator( ICompanyFile companyFile )
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot aggregateRoot, IDataSession dataSession )
        {
            // The service is built per call from the stored company file, the false argument is
            // passed straight through, and the results are returned unmodified.
            return ((ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>( _companyFile )).ValidateAggregate( aggregateRoot, false, _companyFile, dataSession );
        }
    }
}
