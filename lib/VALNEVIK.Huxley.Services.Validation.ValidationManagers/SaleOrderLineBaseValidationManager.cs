/*
 * Validates the shared base of sale order lines. Construction hands the company file to the
 * generic base manager and then adds the rules of the line base collection, which the base class
 * runs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderLineBaseRuleCollection on ISaleOrderLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderLineBase))]
    public class SaleOrderLineBaseValidationManager : ValidationManager<ISaleOrderLineBase>
    {
        public SaleOrderLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Executes after base(companyFile), so the base is ready before the rules arrive.
            AddBusinessRules(new SaleOrderLineBaseRuleCollection().Rules);
        }
    }
}
