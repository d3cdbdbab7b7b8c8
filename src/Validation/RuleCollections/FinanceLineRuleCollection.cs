/*
 * Defines seven rules for an IFinanceLine, four keyed to AccountId and three to JobId, each backed
 * by a FinanceLineValidation check. Two are created with Severity.Warning. The other five use the
 * BusinessRule constructor without a severity. Rules are added in constructor order, grouped by
 * property.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IFinanceLine"/> line.
    /// </summary>
    public class FinanceLineRuleCollection : RuleCollection<IFinanceLine>
    {
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        private const string PROPERTY_LINE_JOBID = "JobId";

        public FinanceLineRuleCollection()
        {
            Add(new BusinessRule(FinanceLineValidation.ValidationLineAccountIdExists, PROPERTY_LINE_ACCOUNTID, "Line Account does not exist"));
            Add(new BusinessRule(FinanceLineValidation.ValidationLineAccountNotHeader, PROPERTY_LINE_ACCOUNTID, "Line Account cannot be header rule"));
            Add(new BusinessRule(FinanceLineValidation.ValidationLineAccountPostable, PROPERTY_LINE_ACCOUNTID, "Line Account must be postable rule"));
            // Passed Severity.Warning, unlike the three AccountId rules above it, which use the
            // constructor without a severity.
            Add(new BusinessRule(FinanceLineValidation.ValidationLineReceivePayableLinkAccountUsed, Severity.Warning, PROPERTY_LINE_ACCOUNTID, "Line Account receivable/payable warning"));
            Add(new BusinessRule(FinanceLineValidation.ValidationLineJobNotHeader, PROPERTY_LINE_JOBID, "Line Job must be header rule"));
            // Also a warning; the JobId existence check after it uses the overload without a
            // severity.
            Add(new BusinessRule(FinanceLineValidation.ValidationLineJobRequired, Severity.Warning, PROPERTY_LINE_JOBID, "Line Job required warning"));
            Add(new BusinessRule(FinanceLineValidation.ValidationLineJobIdExists, PROPERTY_LINE_JOBID, "Line Job does not exist."));
        }
    }
}
