/*
 * Builds a ValidationManager typed to ICashReceiptEventTemplate whose constructor hands the
 * company file to the base class and then adds the Rules of a newly built rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CashReceiptEventTemplateRuleCollection on ICashReceiptEventTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICashReceiptEventTemplate))]
    public class CashReceiptEventTemplateValidationManager : ValidationManager<ICashReceiptEventTemplate>
    {
        /// <summary>
        /// The base constructor receives the company file before this body runs.
        /// </summary>
        public CashReceiptEventTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are loaded once per instance, from a collection created only for it.
            AddBusinessRules(new CashReceiptEventTemplateRuleCollection().Rules);
        }
    }
}
