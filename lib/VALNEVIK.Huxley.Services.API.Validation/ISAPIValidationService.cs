using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// The service side of the validation service.
    /// </summary>
    public interface ISAPIValidationService : IValidationService
    {
        IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile, IDataSession dataSession);

        IEnumerable<IValidationResult> Validate(IDomainObject entity, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool validateWholeAggregate, ICompanyFile companyFile, IDataSession dataSession);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity, bool validateWholeAggregate, ICompanyFile companyFile, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession, IValidationContext context);

        IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity, IValidationContext context);

        IValidationContext CreateContext(bool ignoreWarnings);
    }
}
