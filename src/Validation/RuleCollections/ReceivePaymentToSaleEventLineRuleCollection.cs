/*
 * Checks a receive-payment line that points at a sale event: the referenced SaleEventId must exist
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
    public class ReceivePaymentToSaleEventLineRuleCollection : RuleCollection<IReceivePaymentToSaleEventLine>
    {
        /// <summary>
        /// The name is read from the SaleEventId lambda, typed int, so both rules report against
        /// that one property.
        /// </summary>
        private static readonly string PROPERTY_SALEEVENTID = ObjectDescriber.GetName<IReceivePaymentToSaleEventLine, int>(l => l.SaleEventId);

        public ReceivePaymentToSaleEventLineRuleCollection()
        {
            Add(new BusinessRule(ReceivePaymentToSaleEventLineValidation.SaleEventIdExists, Severity.Error, PROPERTY_SALEEVENTID, "SaleEventId must exist"));
            Add(new BusinessRule(ReceivePaymentToSaleEventLineValidation.SaleEventIdNotUpdatable, Severity.Error, PROPERTY_SALEEVENTID, "SaleEventId may not be updated"));
        }
    }
}
