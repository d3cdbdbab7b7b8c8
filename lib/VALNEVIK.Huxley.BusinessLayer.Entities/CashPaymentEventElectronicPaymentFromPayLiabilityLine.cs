using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An electronic payment line paying out a payroll liability payment.</summary>
    public class CashPaymentEventElectronicPaymentFromPayLiabilityLine : CashPaymentEventElectronicPaymentLine, ICashPaymentEventElectronicPaymentFromPayLiabilityLine
    {
        public int PayLiabilityEventId { get; set; }
    }
}
