using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of InventorySaleEventLifeCycleVisitor: the cost-of-sales journal lines of a movement named
    /// with the sale line's job.
    /// </summary>
    internal partial class InventorySaleEventLifeCycleVisitor
    {
        /// <summary>
        /// Journals the cost of the units sold: the job of the sale line goes with the cost of sales, the stock
        /// account takes no job.
        /// </summary>
        private void AddCostOfGoodSoldJournalLinesToJournalTransaction(ISAPIJournalTransaction journalTransaction, ISAPIInventoryTransaction inventoryTransaction, int? jobId = null)
        {
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransaction, inventoryTransaction, null, jobId);
        }
    }
}
