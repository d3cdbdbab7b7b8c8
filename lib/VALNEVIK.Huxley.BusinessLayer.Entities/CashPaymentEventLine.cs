using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line that spends money on an account.</summary>
    public class CashPaymentEventLine : CashPaymentEventLineBase, ISAPICashPaymentEventLine
    {
        public decimal? UnitCount { get; set; }
    }
}
