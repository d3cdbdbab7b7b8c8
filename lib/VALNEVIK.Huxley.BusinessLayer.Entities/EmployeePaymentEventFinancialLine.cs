/*
 * A pay line with an account and an amount, which job allocations may split between jobs.
 * AmountValue is the mapped Amount column, and Amount wraps it as an IMutableAmount.
 * JobAllocationList exposes JobAllocations through the interface. CloneLine extends the base line
 * copy with new job allocation objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A pay line with an amount posted to an account, which may be split between jobs.</summary>
    public class EmployeePaymentEventFinancialLine : EmployeePaymentEventLineBase, ISAPIEmployeePaymentEventFinancialLine
    {
        public int AccountId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>Whether a liability payment has paid the line (tax, deductions, expenses, super).</summary>
        public bool IsLiabilityPaid { get; set; }

        /// <summary>
        /// Names the allocation's FinancialLineId as the key that links each job allocation to this
        /// line.
        /// </summary>
        [ForeignKey(nameof(EmployeePaymentEventFinancialLineJobAllocation.FinancialLineId))]
        public List<EmployeePaymentEventFinancialLineJobAllocation> JobAllocations { get; set; } = new List<EmployeePaymentEventFinancialLineJobAllocation>();

        /// <summary>
        /// Each access makes a new wrapper; setting its value writes AmountValue directly.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IList<IEmployeePaymentEventFinancialLineJobAllocation> JobAllocationList => new InterfaceList<IEmployeePaymentEventFinancialLineJobAllocation, EmployeePaymentEventFinancialLineJobAllocation>(JobAllocations);

        public override EmployeePaymentEventLineBase CloneLine()
        {
            var copy = (EmployeePaymentEventFinancialLine)base.CloneLine();
            // Replaces whatever list the base copy holds with new allocations carrying only JobId,
            // AmountValue and IsReimbursed, so their keys and their link to a line are left unset.
            copy.JobAllocations = JobAllocations.Select(a => new EmployeePaymentEventFinancialLineJobAllocation { JobId = a.JobId, AmountValue = a.AmountValue, IsReimbursed = a.IsReimbursed }).ToList();
            return copy;
        }
    }
}
