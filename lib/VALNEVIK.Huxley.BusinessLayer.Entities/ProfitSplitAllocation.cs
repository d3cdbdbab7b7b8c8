/*
 * One numbered allocation within a profit split: its allocation type and value, plus current and
 * retained earnings account ids, either of which may be left unset.
 */
using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One partner's share within a profit split.
    /// </summary>
    public class ProfitSplitAllocation : EntityBase, IProfitSplitAllocation
    {
        public int ProfitSplitId { get; set; }

        public int LineNumber { get; set; }

        public int? CurrentEarningsAccountRecordId { get; set; }

        public int? RetainedEarningsAccountRecordId { get; set; }

        public ProfitSplitAllocationType AllocationType { get; set; }

        public decimal AllocationValue { get; set; }
    }
}
