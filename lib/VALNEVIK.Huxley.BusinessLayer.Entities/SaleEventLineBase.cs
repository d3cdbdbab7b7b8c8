using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a sale (invoice), of any layout; its place on the sale is LineNumber. The account, job and
    /// amount are kept for every layout (a header line keeps them empty).
    /// </summary>
    public abstract class SaleEventLineBase : EntityBase, ISaleEventLineBase
    {
        public int? SaleEventId { get; set; }

        [ForeignKey(nameof(SaleEventId))]
        public SaleEvent SaleEvent { get; set; }

        public int LineNumber { get; set; }

        public string Description { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        /// <summary>The amount of the line net of tax, as stored.</summary>
        public decimal Amount { get; set; }

        public decimal? AmountForeign { get; set; }

        /// <summary>A copy of the line that belongs to no sale yet; amounts change sign for a reversal.</summary>
        public virtual SaleEventLineBase CloneLine(bool reverse)
        {
            var copy = (SaleEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.SaleEventId = null;
            copy.SaleEvent = null;
            if (reverse)
            {
                copy.Amount = -Amount;
                copy.AmountForeign = -AmountForeign;
            }
            return copy;
        }
    }
}
