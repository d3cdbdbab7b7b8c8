using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The finance charge line of a spend money template.
    /// </summary>
    public class CashPaymentEventFinanceChargeLineTemplate : CashPaymentEventLineTemplate, ICashPaymentEventFinanceChargeLineTemplate
    {
    }
}
