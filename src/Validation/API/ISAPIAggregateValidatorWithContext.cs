/*
 * Like ISAPIAggregateValidator, validates an aggregate root in a data session, but also takes a
 * validation context and returns validation results.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.API
{
    internal interface ISAPIAggregateValidatorWithContext
    {
        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession, IValidationContext context);
    }
}
