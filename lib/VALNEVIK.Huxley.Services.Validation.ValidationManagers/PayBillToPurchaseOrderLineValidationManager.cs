/*
 * Validates pay-bill-to-purchase-order lines; the registration attribute and the generic base name
 * the same interface, and the rules are added only in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayBillToPurchaseOrderLineRuleCollection on IPayBillToPurchaseOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayBillToPurchaseOrderLine))]
    public class PayBillToPurchaseOrderLineValidationManager : ValidationManager<IPayBillToPurchaseOrderLine>
    {
        /// <summary>
        /// Hands companyFile to the base class, which runs before this body.
        /// </summary>
        public PayBillToPurchaseOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh PayBillToPurchaseOrderLineRuleCollection is made with no arguments, so its
            // rules do not depend on companyFile; it is not kept after use.
            AddBusinessRules(new PayBillToPurchaseOrderLineRuleCollection().Rules);
        }
    }
}
