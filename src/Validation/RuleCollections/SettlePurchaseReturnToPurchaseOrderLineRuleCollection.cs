/*
 * Declares the rule collection for purchase-return-to-purchase-order lines; it registers no rules
 * itself.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettlePurchaseReturnToPurchaseOrderLineRuleCollection : RuleCollection<ISettlePurchaseReturnToPurchaseOrderLine>
    {
    }
}
