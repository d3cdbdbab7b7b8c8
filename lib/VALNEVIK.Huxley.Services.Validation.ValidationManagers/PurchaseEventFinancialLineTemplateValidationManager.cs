/*
 * A manager for IPurchaseEventFinancialLineTemplate that only loads one rule collection into the
 * base ValidationManager. The attribute's type matches the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseEventFinancialLineTemplateRuleCollection on IPurchaseEventFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseEventFinancialLineTemplate))]
    public class PurchaseEventFinancialLineTemplateValidationManager : ValidationManager<IPurchaseEventFinancialLineTemplate>
    {
        /// <summary>
        /// Needs nothing but the company file, which the base constructor receives first.
        /// </summary>
        public PurchaseEventFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A freshly created collection supplies the rules, added once before the constructor
            // returns.
            AddBusinessRules(new PurchaseEventFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
