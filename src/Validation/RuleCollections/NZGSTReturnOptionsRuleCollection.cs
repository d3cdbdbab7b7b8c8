/*
 * Adds a single error-severity syntax rule to the internal NZ GST return options collection. The
 * rule checks that the last reporting date is within range and reports against the literal
 * LastReportingDate property name.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Utilities.Reflection;

    using VALNEVIK.Huxley.ValidationFramework.MultipleRuleValidations;

    using System.Linq.Expressions;
    using VALNEVIK.Huxley.API.Core;

    /// <summary>
    /// The NZGST Return Rule Collection.
    /// </summary>
    internal class NZGSTReturnOptionsRuleCollection : RuleCollection<INZGSTReturnOptions>
    {
        private const string PROPERTY_LAST_REPORTING_DATE = "LastReportingDate";

        /// <summary>
        /// The rule list is filled here, so every new instance carries the same single rule.
        /// </summary>
        public NZGSTReturnOptionsRuleCollection()
        {
            this.Add(new BusinessRule(NZGSTReturnOptionsValidation.ValidateLastReportingDateRange, Severity.Error, PROPERTY_LAST_REPORTING_DATE, "Last Reporting Date is Out of Range.", RuleType.Syntax));
        }
    }
}
