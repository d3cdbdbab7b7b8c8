/*
 * Adds an account, an amount and an optional split of that amount across jobs to a template line.
 * Amount is an unmapped view over the Amount column, and JobAllocationList is an interface view
 * over JobAllocations. CloneLine deepens the base copy by building new job allocation objects.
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
    public class EmployeePaymentTemplateFinancialLine : EmployeePaymentTemplateLineBase, IEmployeePaymentTemplateFinancialLine
    {
        public int AccountId { get; set; }

        /// <summary>
        /// Named AmountValue because Amount is taken by the IMutableAmount view; the Column
        /// attribute keeps the column name Amount.
        /// </summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>Whether a liability payment has paid the line (tax, deductions, expenses, super).</summary>
        public bool IsLiabilityPaid { get; set; }

        [ForeignKey(nameof(EmployeePaymentTemplateFinancialLineJobAllocation.FinancialLineId))]
        public List<EmployeePaymentTemplateFinancialLineJobAllocation> JobAllocations { get; set; } = new List<EmployeePaymentTemplateFinancialLineJobAllocation>();

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IList<IEmployeePaymentTemplateFinancialLineJobAllocation> JobAllocationList => new InterfaceList<IEmployeePaymentTemplateFinancialLineJobAllocation, EmployeePaymentTemplateFinancialLineJobAllocation>(JobAllocations);

        public override EmployeePaymentTemplateLineBase CloneLine()
        {
            // The base copy is shallow, so at this point it still shares this line's
            // JobAllocations list.
            var copy = (EmployeePaymentTemplateFinancialLine)base.CloneLine();
            // The new objects copy only JobId, amount and the reimbursed flag, and leave
            // FinancialLineId null. For example, allocations of 60 and 40 become new objects of 60
            // and 40, owned by the copy alone.
            copy.JobAllocations = JobAllocations.Select(a => new EmployeePaymentTemplateFinancialLineJobAllocation { JobId = a.JobId, AmountValue = a.AmountValue, IsReimbursed = a.IsReimbursed }).ToList();
            return copy;
        }
    }
}
