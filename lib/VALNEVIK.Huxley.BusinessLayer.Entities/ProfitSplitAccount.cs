using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A partner earnings account and the share of a profit put to it (a working value, not stored).
    /// </summary>
    public class ProfitSplitAccount : IHaveProfitSplit
    {
        public int AccountRecordId { get; set; }

        public decimal CurrentBalance { get; set; }
    }
}
