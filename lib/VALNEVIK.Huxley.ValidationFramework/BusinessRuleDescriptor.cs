/*
 * Copies a rule's property name, code, severity, message, rule name and parameters into a
 * read-only record tagged with the type the rule belongs to, so a client can list a type's rules
 * without running them.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Describes one rule of a type to a client.
    /// </summary>
    public class BusinessRuleDescriptor : IBusinessRuleDescriptor
    {
        /// <summary>
        /// A null rule throws; each value is read once, here, at construction.
        /// </summary>
        public BusinessRuleDescriptor(Type entityType, IBusinessRule rule)
        {
            EntityType = entityType;
            PropertyName = rule.PropertyName;
            Code = rule.Code;
            Severity = rule.Severity;
            Message = rule.Message;
            RuleName = rule.RuleName;
            Parameters = rule.Parameters;
        }

        public Type EntityType { get; }

        public string PropertyName { get; }

        public ValidationCodes Code { get; }

        public Severity Severity { get; }

        public string Message { get; }

        public string RuleName { get; }

        public IEnumerable<RuleParameter> Parameters { get; }
    }
}
