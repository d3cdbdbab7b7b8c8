/*
 * Validates a role aggregate through the validation service's Validate method rather than
 * ValidateAggregate. It passes the root without a cast and with no boolean flag.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;
using IValidationResult = VALNEVIK.Huxley.API.Core.Validation.IValidationResult;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPIRole))]
    public class RoleAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Readonly; every call creates the service from this file and passes the file back in.
        /// </summary>
        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _CompanyFile;

        public RoleAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _CompanyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // Validate receives the root as IAggregateRoot, the company file and the data session,
            // and its results are returned unchanged.
            return _CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_CompanyFile).Validate(aggregateRoot, _CompanyFile,
                dataSession);
        }
    }
}
