/*
 * Loads one rule collection into the inherited ValidationManager for IPurchaseOrderFinancialLine;
 * the class adds no other members. The attribute's type must match the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseOrderFinancialLineRuleCollection on IPurchaseOrderFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderFinancialLine))]
    public class PurchaseOrderFinancialLineValidationManager : ValidationManager<IPurchaseOrderFinancialLine>
    {
        /// <summary>
        /// Takes the company file alone and forwards it to the base constructor before this body
        /// runs.
        /// </summary>
        public PurchaseOrderFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Built with no arguments, so each manager of this type validates against an identical
            // rule set.
            AddBusinessRules(new PurchaseOrderFinancialLineRuleCollection().Rules);
        }
    }
}
