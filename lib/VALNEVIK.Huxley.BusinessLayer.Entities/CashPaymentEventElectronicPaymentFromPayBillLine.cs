using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An electronic payment line paying out a bill payment.</summary>
    public class CashPaymentEventElectronicPaymentFromPayBillLine : CashPaymentEventElectronicPaymentLine, ICashPaymentEventElectronicPaymentFromPayBillLine
    {
        public int PayBillEventId { get; set; }
    }
}
