/*
 * Holds one line of an activity transaction: the transaction it belongs to by id, and an optional
 * activity with its bill units, sales amount and cost-of-sale amount, each of which may be absent.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of an activity transaction.
    /// </summary>
    public class ActivityTransactionLine : EntityBase, IActivityTransactionLine
    {
        public int ActivityTransactionId { get; set; }

        public int? ActivityId { get; set; }

        public decimal? BillUnits { get; set; }

        public decimal? SalesAmount { get; set; }

        public decimal? CostOfSaleAmount { get; set; }
    }
}
