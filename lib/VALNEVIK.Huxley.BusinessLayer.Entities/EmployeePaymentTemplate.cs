/*
 * Holds one employee's pay prepared for a pay run, with its lines, its split of the net pay over
 * bank accounts and its time allocations as mapped lists. The unmapped properties wrap those lists
 * in interface views, built anew on each read. Clone copies the template with new lists, so
 * entries can be added to or removed from the copy alone.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee's pay prepared for a pay run.
    /// </summary>
    public class EmployeePaymentTemplate : EntityBase, ISAPIEmployeePaymentTemplate
    {
        public int EmployeeId { get; set; }

        public int PayRunId { get; set; }

        public bool IsActive { get; set; }

        public string Memo { get; set; }

        public PaymentMethodEmployee PaymentMethod { get; set; }

        /// <summary>
        /// Names the back reference on the line, so both ends map one relationship through
        /// EmployeePaymentTemplateID.
        /// </summary>
        [InverseProperty(nameof(EmployeePaymentTemplateLineBase.EmployeePaymentTemplate))]
        public List<EmployeePaymentTemplateLineBase> TemplateLines { get; set; } = new List<EmployeePaymentTemplateLineBase>();

        [ForeignKey(nameof(EmployeePaymentTemplateAllocation.EmployeePaymentTemplateID))]
        public List<EmployeePaymentTemplateAllocation> Allocations { get; set; } = new List<EmployeePaymentTemplateAllocation>();

        [ForeignKey(nameof(PayRunTimeAllocationData.EmployeePaymentTemplateID))]
        public List<PayRunTimeAllocationData> TimeAllocations { get; set; } = new List<PayRunTimeAllocationData>();

        [NotMapped]
        public IList<IEmployeePaymentTemplateLineBase> Lines => new InterfaceList<IEmployeePaymentTemplateLineBase, EmployeePaymentTemplateLineBase>(TemplateLines);

        /// <summary>
        /// The two lambdas tie each dictionary key to the allocation's AllocationKey, one reading
        /// it and one setting it.
        /// </summary>
        [NotMapped]
        public IDictionary<int, IEmployeePaymentTemplateAllocation> EmployeePaymentTemplateAllocations =>
            new KeyedInterfaceDictionary<IEmployeePaymentTemplateAllocation, EmployeePaymentTemplateAllocation>(Allocations, a => a.AllocationKey, (a, k) => a.AllocationKey = k);

        [NotMapped]
        public IList<IPayRunTimeAllocationData> TimeAllocationData => new InterfaceList<IPayRunTimeAllocationData, PayRunTimeAllocationData>(TimeAllocations);

        public ISAPIEmployeePaymentTemplate Clone()
        {
            // MemberwiseClone copies only the list references, so the three lists are replaced
            // next. The lines, allocations and time rows inside them stay shared with this
            // template.
            var copy = (EmployeePaymentTemplate)MemberwiseClone();
            copy.TemplateLines = new List<EmployeePaymentTemplateLineBase>(TemplateLines);
            copy.Allocations = new List<EmployeePaymentTemplateAllocation>(Allocations);
            copy.TimeAllocations = new List<PayRunTimeAllocationData>(TimeAllocations);
            return copy;
        }
    }
}
