/*
 * Maps an activity slip transaction: date, memo, optional customer and its lines. Callers can also
 * reach the lines through a list typed by the interface.
 */
using VALNEVIK.Huxley.API.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity slip transaction of the company file.
    /// </summary>
    public class ActivitySlipTransaction : EntityBase, ISAPIActivitySlipTransaction
    {
        public int? CustomerId { get; set; }

        public ISAPIActivitySlipTransaction Clone()
        {
            return CloneAs<ISAPIActivitySlipTransaction>();
        }

        public System.DateTime? ActivitySlipTransactionDate { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new transaction has lines to add to and Lines is not built
        /// over null.
        /// </summary>
        public List<ActivitySlipTransactionLine> TransactionLines { get; set; } = new List<ActivitySlipTransactionLine>();

        /// <summary>
        /// A new InterfaceList is built over TransactionLines on each read, and the store maps
        /// TransactionLines, not this property.
        /// </summary>
        [NotMapped]
        public IList<IActivitySlipTransactionLine> Lines => new InterfaceList<IActivitySlipTransactionLine, ActivitySlipTransactionLine>(TransactionLines);
    }
}
