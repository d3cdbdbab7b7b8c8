using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line that adjusts the amount of the payment.</summary>
    public class CashPaymentEventAdjustmentLine : CashPaymentEventLineBase, ICashPaymentEventAdjustmentLine
    {
    }
}
