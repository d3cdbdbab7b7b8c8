using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An ordinary line of money received on an account.</summary>
    public class CashReceiptEventLine : CashReceiptEventLineBase, ISAPICashReceiptEventLine
    {
        public decimal? UnitCount { get; set; }
    }
}
