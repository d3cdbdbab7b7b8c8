/*
 * Ties sale orders to a company file and the sale order rule set, with the checking done in the
 * generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderRuleCollection on ISaleOrder.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrder))]
    public class SaleOrderValidationManager : ValidationManager<ISaleOrder>
    {
        public SaleOrderValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds a new collection rather than reusing one.
            AddBusinessRules(new SaleOrderRuleCollection().Rules);
        }
    }
}
