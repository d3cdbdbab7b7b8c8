/*
 * Models a liability payment line with its account, payroll category and amount, plus the pay
 * lines it covers as PayLiabilityDetails linked by PayLiabilityEventLineId. The kind-specific
 * subclasses only alias PayrollCategoryId. CloneLine supplies the detached copies the parent's
 * Duplicate builds from.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a liability payment; each kind of line extends it in its own table.</summary>
    public class PayLiabilityEventLineBase : EntityBase, IPayLiabilityEventLineBase
    {
        public int? PayLiabilityEventID { get; set; }

        [ForeignKey(nameof(PayLiabilityEventID))]
        public PayLiabilityEvent PayLiabilityEvent { get; set; }

        public int LineNumber { get; set; }

        public int AccountId { get; set; }

        /// <summary>The payroll category paid, whatever its kind.</summary>
        public int PayrollCategoryId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>
        /// The foreign key sits on the detail rows, which point back at this line through
        /// PayLiabilityEventLineId.
        /// </summary>
        [ForeignKey(nameof(Entities.PayLiabilityDetails.PayLiabilityEventLineId))]
        public List<PayLiabilityDetails> Details { get; set; } = new List<PayLiabilityDetails>();

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IList<IPayLiabilityDetails> PayLiabilityDetails => new InterfaceList<IPayLiabilityDetails, PayLiabilityDetails>(Details);

        public PayLiabilityEventLineBase CloneLine()
        {
            var copy = (PayLiabilityEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.PayLiabilityEventID = null;
            copy.PayLiabilityEvent = null;
            // Details are rebuilt as new objects carrying only the two pay ids, so their RecordID
            // and PayLiabilityEventLineId stay at their defaults and none is shared with the
            // original.
            copy.Details = Details.Select(d => new PayLiabilityDetails { EmployeePaymentEventId = d.EmployeePaymentEventId, EmployeePaymentEventLineId = d.EmployeePaymentEventLineId }).ToList();
            return copy;
        }
    }
}
