using System;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Describes one rule of a type to a client.
    /// </summary>
    public class BusinessRuleDescriptor : IBusinessRuleDescriptor
    {
        public BusinessRuleDescriptor(Type entityType, IBusinessRule rule)
        {
            EntityType = entityType;
            PropertyName = rule.PropertyName;
            Code = rule.Code;
            Severity = rule.Severity;
            Message = rule.Message;
        }

        public Type EntityType { get; }

        public string PropertyName { get; }

        public ValidationCodes Code { get; }

        public Severity Severity { get; }

        public string Message { get; }
    }
}
