/*
 * Registers three error-severity rules for a superannuation event line, each pairing a check from
 * PaySuperannuationEventLineValidation with the property it reports on. Going by their messages,
 * the payment event must exist, the referenced payment event line must be a superannuation line,
 * and the superannuation fund must exist.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaySuperannuationEventLineRuleCollection : RuleCollection<IPaySuperannuationEventLine>
    {
        /// <summary>
        /// Static names, each resolved once from a lambda over an int property, so each rule below
        /// reports against one specific foreign key field.
        /// </summary>
        private static readonly string PROPERTY_EMPLOYEEPAYMENTEVENTID = ObjectDescriber.GetName<IPaySuperannuationEventLine, int>(e => e.EmployeePaymentEventId);
        private static readonly string PROPERTY_EMPLOYEEPAYMENTEVENTLINEID = ObjectDescriber.GetName<IPaySuperannuationEventLine, int>(e => e.EmployeePaymentEventLineId);
        private static readonly string PROPERTY_SUPERANNUATIONFUNDID = ObjectDescriber.GetName<IPaySuperannuationEventLine, int>(e => e.SuperannuationFundId);
        public PaySuperannuationEventLineRuleCollection()
        {
            Add(new BusinessRule(PaySuperannuationEventLineValidation.ValidateEmployeePaymentEventExists,
                Severity.Error, PROPERTY_EMPLOYEEPAYMENTEVENTID, "Employee payment event foreign key must exist.", RuleType.Default));

            // Checks the referenced line's type, not just its existence, and reports on the line
            // id rather than the event id.
            Add(new BusinessRule(PaySuperannuationEventLineValidation.ValidateEmployeePaymentEventLineType,
                Severity.Error, PROPERTY_EMPLOYEEPAYMENTEVENTLINEID, "Employee payment event line must be a superannuation line.", RuleType.Default));

            Add(new BusinessRule(PaySuperannuationEventLineValidation.ValidateSuperannuationFundExists,
                Severity.Error, PROPERTY_SUPERANNUATIONFUNDID, "Employee payment event foreign key must exist.", RuleType.Default));
        }
    }
}
