/*
 * Holds one line of an auto-build: item, location, account and job references, units and unit
 * amount, and the line amount in local and optional foreign currency. The amount is reachable as
 * the mapped AmountValue, through the Amount wrapper and through TotalAmount, and all three read
 * and write the same field. CloneLine gives a detached copy for a new event.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of an auto-build: a component taken out (negative units) or the built item put in.</summary>
    public class BuildItemEventLine : EntityBase, ISAPIBuildItemEventLine
    {
        public int? BuildItemEventID { get; set; }

        [ForeignKey(nameof(BuildItemEventID))]
        public BuildItemEvent BuildItemEvent { get; set; }

        public int LineNumber { get; set; }

        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal UnitCount { get; set; }

        public decimal UnitAmount { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The property is renamed in code but mapped to the "Amount" column, which leaves the name
        /// Amount free for the IMutableAmount wrapper.
        /// </summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        /// <summary>
        /// Each read builds a new wrapper whose getter and setter go straight to AmountValue, so a
        /// change made through it lands on this line.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        /// <summary>The value the line adds to (or takes from) the stock.</summary>
        [NotMapped]
        public decimal TotalAmount
        {
            get { return AmountValue; }
            set { AmountValue = value; }
        }

        public BuildItemEventLine CloneLine()
        {
            // A RecordID of 0 makes the copy a new row. Clearing the parent and its id lets the
            // copy be attached to another event without still pointing at the source's.
            var copy = (BuildItemEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.BuildItemEvent = null;
            copy.BuildItemEventID = null;
            return copy;
        }
    }
}
