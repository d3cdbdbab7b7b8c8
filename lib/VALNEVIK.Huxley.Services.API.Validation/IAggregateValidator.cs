/*
 * Declares validation of a whole aggregate root, which returns its validation results as a
 * sequence.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// Validates a whole aggregate.
    /// </summary>
    public interface IAggregateValidator
    {
        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity);
    }
}
