/*
 * Holds one pay allocation of an employee, placed by Index, with its bank account linked through
 * BankingDetailsId and loaded with it. Copy makes a duplicate without this allocation's keys.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>One of an employee's pay allocations (by index), with its bank account (read with it).</summary>
    public class EmployeePayAllocation : EntityBase, IEmployeePayAllocation, IIndexedChild
    {
        public int Index { get; set; }

        public int BankingDetailsId { get; set; }

        [IncludeWithParent]
        [ForeignKey(nameof(BankingDetailsId))]
        public BankingDetails BankingDetailsItem { get; set; } = new BankingDetails();

        public AllocationType AllocationType { get; set; }

        public decimal AllocationAmount { get; set; }

        [NotMapped]
        public IBankingDetails BankingDetails
        {
            get { return BankingDetailsItem; }
            // An IBankingDetails implementation other than BankingDetails makes this cast throw
            // InvalidCastException.
            set { BankingDetailsItem = (BankingDetails)value; }
        }

        public EmployeePayAllocation Copy()
        {
            // MemberwiseClone copies every field, so the keys are reset to 0 and the bank details
            // replaced by their own Copy, keeping the copy off this row and this BankingDetails
            // instance; null bank details stay null.
            var copy = (EmployeePayAllocation)MemberwiseClone();
            copy.RecordID = 0;
            copy.BankingDetailsId = 0;
            copy.BankingDetailsItem = BankingDetailsItem?.Copy();
            return copy;
        }
    }
}
