/*
 * Checks a receive-payment line that points at a sale order: the referenced SaleOrderId must exist
 * and may not be updated, both failing as errors.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceivePaymentToSaleOrderLineRuleCollection : RuleCollection<IReceivePaymentToSaleOrderLine>
    {
        /// <summary>
        /// The name is read from the SaleOrderId lambda, typed int, so both rules report against
        /// that one property.
        /// </summary>
        private static readonly string PROPERTY_SALEORDERID = ObjectDescriber.GetName<IReceivePaymentToSaleOrderLine, int>(l => l.SaleOrderId);

        public ReceivePaymentToSaleOrderLineRuleCollection()
        {
            Add(new BusinessRule(ReceivePaymentToSaleOrderLineValidation.SaleOrderIdExists, Severity.Error, PROPERTY_SALEORDERID, "SaleOrderId must exist"));
            Add(new BusinessRule(ReceivePaymentToSaleOrderLineValidation.SaleOrderIdNotUpdatable, Severity.Error, PROPERTY_SALEORDERID, "SaleOrderId may not be updated"));
        }
    }
}
