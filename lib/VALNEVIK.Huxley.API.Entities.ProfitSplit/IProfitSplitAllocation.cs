namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    /// <summary>
    /// One partner's share of a profit split: a percentage or a fixed amount, between its earnings accounts.
    /// </summary>
    public interface IProfitSplitAllocation
    {
        int LineNumber { get; set; }

        int? CurrentEarningsAccountRecordId { get; set; }

        int? RetainedEarningsAccountRecordId { get; set; }

        ProfitSplitAllocationType AllocationType { get; set; }

        decimal AllocationValue { get; set; }
    }
}
