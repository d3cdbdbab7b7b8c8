using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a draft sale (a header line as it is; the kinds with units extend it).</summary>
    public class DraftSaleEventLineBase : EntityBase, IDraftSaleEventLineBase
    {
        public int? DraftSaleEventId { get; set; }

        [ForeignKey(nameof(DraftSaleEventId))]
        public DraftSaleEvent DraftSaleEvent { get; set; }

        public int LineNumber { get; set; }

        public int Type { get; set; }

        public string Description { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);
    }
}
