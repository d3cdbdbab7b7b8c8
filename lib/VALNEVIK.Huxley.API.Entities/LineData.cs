namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What the tax service reads of a transaction line when it spreads tax over the lines: the line's
    /// amount, its item count, its tax transaction, its direction, and whether the amount is a tax basis.
    /// </summary>
    public class LineData
    {
        public LineData(int lineId, int accountId, decimal amount, decimal itemCount, ITaxTransaction taxTransaction, bool isCredit = false)
        {
            LineId = lineId;
            AccountId = accountId;
            Amount = amount;
            ItemCount = itemCount;
            TaxTransaction = taxTransaction;
            IsCredit = isCredit;
        }

        public int LineId { get; }

        public int AccountId { get; }

        public decimal Amount { get; }

        public decimal ItemCount { get; }

        public ITaxTransaction TaxTransaction { get; }

        public bool IsCredit { get; }

        public bool IsTaxBasisLine { get; set; }
    }
}
