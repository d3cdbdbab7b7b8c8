/*
 * Validates sale order lines. The constructor gives the generic base manager the company file,
 * then adds the rules from the sale order line collection, and the base class carries out the
 * checks.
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
    /// Runs the rules of SaleOrderLineRuleCollection on ISaleOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderLine))]
    public class SaleOrderLineValidationManager : ValidationManager<ISaleOrderLine>
    {
        public SaleOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Added after base construction, so the company file is already with the base.
            AddBusinessRules(new SaleOrderLineRuleCollection().Rules);
        }
    }
}
