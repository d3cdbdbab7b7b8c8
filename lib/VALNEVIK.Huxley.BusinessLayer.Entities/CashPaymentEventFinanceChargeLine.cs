using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line that pays a finance charge.</summary>
    public class CashPaymentEventFinanceChargeLine : CashPaymentEventLineBase, ICashPaymentEventFinanceChargeLine
    {
    }
}
