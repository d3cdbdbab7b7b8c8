/*
 * Validates one allocation line of a bank feed rule across three references: account, tax code and
 * job. Each reference gets a presence rule followed by an existence rule, all keyed by property
 * names derived once from lambdas. A missing account or tax code is an error, while a blank job
 * only raises a warning. A job that is given but does not exist is still an error.
 */
using static VALNEVIK.Huxley.API.Core.Validation.RuleType;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using System.Linq.Expressions;
    using static VALNEVIK.Huxley.API.Core.Validation.Severity;
    using static VALNEVIK.Huxley.ValidationFramework.CommonBusinessRules;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.API.BankFeeds;
    public class BankFeedRuleAllocationRuleCollection : RuleCollection<IBankFeedRuleAllocation>
    {
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName((IBankFeedRuleAllocation e) => e.AccountId);
        private static readonly string PROPERTY_TAXCODE_ID = ObjectDescriber.GetName((IBankFeedRuleAllocation e) => e.TaxCodeId);
        private static readonly string PROPERTY_JOB_ID = ObjectDescriber.GetName((IBankFeedRuleAllocation e) => e.JobId);
        public BankFeedRuleAllocationRuleCollection() : base()
        {
            this.Add(new BusinessRule(ForeignKeyRequired, Error, PROPERTY_ACCOUNT_ID, "Account must be selected", INVARIENT));
            this.Add(new BusinessRule(AccountIdExists, Error, PROPERTY_ACCOUNT_ID, "Account must exist", INVARIENT));
            // The tax code's presence check comes from BankFeedRuleAllocationValidation rather
            // than the shared ForeignKeyRequired used for the account.
            this.Add(new BusinessRule(BankFeedRuleAllocationValidation.ValidationLineTaxCodeRequired, Error, PROPERTY_TAXCODE_ID, "TaxCode must be selected", INVARIENT));
            this.Add(new BusinessRule(TaxCodeIdExists, Error, PROPERTY_TAXCODE_ID, "TaxCode must exist", INVARIENT));
            // Warning rather than Error, so a blank job is reported at a lower severity than every
            // other failure in this collection.
            this.Add(new BusinessRule(BankFeedRuleAllocationValidation.ValidationLineJobRequired, Warning, PROPERTY_JOB_ID, "Should not be blank", INVARIENT));
            this.Add(new BusinessRule(JobIdExists, Error, PROPERTY_JOB_ID, "Job must exist", INVARIENT));
        }

    }
}
