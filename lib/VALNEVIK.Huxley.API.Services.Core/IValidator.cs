using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// Validates an object, one property or a list of properties, and describes the rules for a type.
    /// </summary>
    public interface IValidator
    {
        IEnumerable<IValidationResult> Validate(object entity);

        IEnumerable<IValidationResult> Validate(object entity, string propertyName);

        IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames);

        IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t);
    }
}
