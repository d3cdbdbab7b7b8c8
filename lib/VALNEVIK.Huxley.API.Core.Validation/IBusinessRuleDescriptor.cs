using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// Describes a rule to a client: the type it applies to, the property, its code, severity and message.
    /// </summary>
    public interface IBusinessRuleDescriptor
    {
        Type EntityType { get; }

        string PropertyName { get; }

        VALNEVIK.Huxley.ValidationFramework.ValidationCodes Code { get; }

        Severity Severity { get; }

        string Message { get; }

        string RuleName { get; }

        IEnumerable<VALNEVIK.Huxley.ValidationFramework.RuleParameter> Parameters { get; }
    }
}
