/*
 * Registers one field rule requiring an account on a voucher financial line, using the shared
 * CommonBusinessRules.AccountRequired check with denied severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the financial line entity.
    /// </summary>
    public class VoucherFinancialLineRuleCollection : RuleCollection<IVoucherFinancialLine>
    {
        //Constants
        const string PROPERTY_LINE_ACCOUNTID = "AccountId";

        //Constructor
        public VoucherFinancialLineRuleCollection()
        {
            // "AccountId" is a literal here rather than a name derived from a lambda, so it must
            // be kept matching the line's property name by hand.
            Add(new BusinessRule(CommonBusinessRules.AccountRequired, Severity.Denied, PROPERTY_LINE_ACCOUNTID, "The account must be specificed on a financial line.", RuleType.Field));
        }
    }
}
