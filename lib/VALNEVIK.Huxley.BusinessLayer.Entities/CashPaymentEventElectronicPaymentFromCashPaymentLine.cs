using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An electronic payment line paying out an earlier spend money event.</summary>
    public class CashPaymentEventElectronicPaymentFromCashPaymentLine : CashPaymentEventElectronicPaymentLine, ICashPaymentEventElectronicPaymentFromCashPaymentLine
    {
        public int CashPaymentEventId { get; set; }
    }
}
