/*
 * Records the superannuation owed on one employee pay line to one fund, linked to its payment
 * through PaySuperannuationEventID, with CloneLine for the parent's Duplicate.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The superannuation of one line of an employee's pay, paid to the employee's fund.</summary>
    public class PaySuperannuationEventLine : EntityBase, IPaySuperannuationEventLine
    {
        public int? PaySuperannuationEventID { get; set; }

        [ForeignKey(nameof(PaySuperannuationEventID))]
        public PaySuperannuationEvent PaySuperannuationEvent { get; set; }

        public int EmployeePaymentEventId { get; set; }

        public int EmployeePaymentEventLineId { get; set; }

        public int SuperannuationFundId { get; set; }

        public int AccountId { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Makes a shallow copy with RecordID 0 and both parent links cleared, so it is saved as a
        /// new row of whichever event takes it.
        /// </summary>
        public PaySuperannuationEventLine CloneLine()
        {
            var copy = (PaySuperannuationEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.PaySuperannuationEventID = null;
            copy.PaySuperannuationEvent = null;
            return copy;
        }
    }
}
