/*
 * Declares validation of an aggregate root within a data session, yielding a sequence of
 * validation results.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.API
{
    internal interface ISAPIAggregateValidator
    {
        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession);
    }
}
