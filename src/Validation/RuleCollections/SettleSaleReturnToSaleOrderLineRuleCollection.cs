/*
 * Registers one error rule for lines that apply a sale return to a sale order: a common
 * required-key check on SaleOrderId, reported as missing or deleted.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettleSaleReturnToSaleOrderLineRuleCollection : RuleCollection<ISettleSaleReturnToSaleOrderLine>
    {
        private const string PROPERTY_SALE_ORDER_ID = "SaleOrderId";

        public SettleSaleReturnToSaleOrderLineRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_SALE_ORDER_ID, "SaleOrderId is missing/deleted."));
        }
    }
}
