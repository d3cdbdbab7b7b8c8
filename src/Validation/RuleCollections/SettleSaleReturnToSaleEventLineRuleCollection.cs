/*
 * Registers two error rules for lines that apply a sale return to a sale event. A sale-return
 * validator is reported against Lines, and a common required-key check is reported against
 * SaleEventId.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettleSaleReturnToSaleEventLineRuleCollection : RuleCollection<ISettleSaleReturnToSaleEventLine>
    {
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_SALE_EVENT_ID = "SaleEventId";

        public SettleSaleReturnToSaleEventLineRuleCollection()
        {
            Add(new BusinessRule(SettleSaleReturnValidation.ValidationAmountCantBeGreaterThanSaleAmount, Severity.Error, PROPERTY_LINES, "Only 1 credit may be applied to a single invoice or sales order"));
            // SaleEventId gets the common required-key rule here at line level, separately from
            // the event-level rules in the settle sale return event collection.
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_SALE_EVENT_ID, "SaleEventId is missing/deleted."));
        }
    }
}
