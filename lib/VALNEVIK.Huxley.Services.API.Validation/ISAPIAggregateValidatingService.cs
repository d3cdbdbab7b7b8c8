using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A service that validates aggregates in a session that the caller holds.
    /// </summary>
    public interface ISAPIAggregateValidatingService
    {
        IEnumerable<IValidationResult> ValidateAggregate(IDataSession ds, IAggregateRoot entity);
    }
}
