using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Performs aggregate validations for the <see cref="ISAPIUserPreferences"/> class.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIUserPreferences))]
    public class UserPreferencesAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Held for the life of the validator and passed to the service both when it is created and
        /// on the Validate call.
        /// </summary>
        private ICompanyFile _companyFile;

        public UserPreferencesAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }



        /// <summary>
        /// Validates the aggregate root and the aggregate roots child objects for <see cref="ISAPIUserPreferences"/>.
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
            //Cast to IUserPreferences
            IUserPreferences userPreferences = (IUserPreferences)aggregateRoot;

            //Create validation service.
            ISAPIValidationService validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            //Validate
            return validationService.Validate(userPreferences, _companyFile, dataSession);
        }
    }
}
