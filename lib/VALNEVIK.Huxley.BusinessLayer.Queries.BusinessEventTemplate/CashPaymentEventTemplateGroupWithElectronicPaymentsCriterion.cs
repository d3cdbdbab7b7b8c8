using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The templates whose payments are grouped with the electronic payments.
    /// </summary>
    public class CashPaymentEventTemplateGroupWithElectronicPaymentsCriterion : PropertyCriterion
    {
        public CashPaymentEventTemplateGroupWithElectronicPaymentsCriterion()
            : base("GroupWithElectronicPayments", true)
        {
        }
    }
}
