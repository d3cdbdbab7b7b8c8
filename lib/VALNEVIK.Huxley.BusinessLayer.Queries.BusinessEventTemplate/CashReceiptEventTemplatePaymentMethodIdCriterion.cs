/*
 * Matches records on PaymentMethodId, with the PropertyCriterion base doing the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the paymentmethod.
    /// </summary>
    public class CashReceiptEventTemplatePaymentMethodIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Passes false as the third argument, where the job, tax code and account criteria pass
        /// true.
        /// </summary>
        public CashReceiptEventTemplatePaymentMethodIdCriterion(int paymentMethodId)
            : base("PaymentMethodId", paymentMethodId, false)
        {
        }
    }
}
