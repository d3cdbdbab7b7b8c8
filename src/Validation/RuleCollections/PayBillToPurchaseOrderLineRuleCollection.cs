/*
 * Rules for a pay-bill line that points at a purchase order, built the same way as the
 * purchase-event line rules. PurchaseOrderId must be present and must not be updated, and both
 * rules are errors.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayBillToPurchaseOrderLineRuleCollection : RuleCollection<IPayBillToPurchaseOrderLine>
    {
        /// <summary>
        /// The single property name both rules use, computed once from a lambda over the int
        /// member.
        /// </summary>
        private static readonly string PROPERTY_PURCHASEORDERID = ObjectDescriber.GetName<IPayBillToPurchaseOrderLine, int>(b => b.PurchaseOrderId);

        public PayBillToPurchaseOrderLineRuleCollection()
        {
            Add(new BusinessRule(
                  new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                  Severity.Error,
                  PROPERTY_PURCHASEORDERID,
                  "PurchaseOrderId required.",
                  RuleType.Default
              ));

            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillToPurchaseOrderLineValidation.PurchaseOrderIdNotUpdatable),
                   Severity.Error,
                   PROPERTY_PURCHASEORDERID,
                   "PurchaseOrderId not updatable",
                   RuleType.Default
                ));
        }
    }
}
