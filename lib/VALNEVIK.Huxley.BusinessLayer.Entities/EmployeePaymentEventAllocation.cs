using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The part of a pay's net amount paid into one bank account (the key orders the allocations).</summary>
    public class EmployeePaymentEventAllocation : EntityBase, ISAPIEmployeePaymentEventAllocation
    {
        public int? EmployeePaymentEventID { get; set; }

        public int AllocationKey { get; set; }

        /// <summary>The key under the name the NZ payroll uses.</summary>
        [NotMapped]
        public int AllocationIndex
        {
            get { return AllocationKey; }
            set { AllocationKey = value; }
        }

        public decimal AllocationAmount { get; set; }

        public AllocationType AllocationType { get; set; }

        /// <summary>The amount the allocation pays out of the pay it belongs to.</summary>
        public decimal CalculatedAmount { get; set; }

        public int BankingDetailsId { get; set; }

        [IncludeWithParent]
        [ForeignKey(nameof(BankingDetailsId))]
        public BankingDetails BankingDetailsItem { get; set; } = new BankingDetails();

        [NotMapped]
        public VALNEVIK.Huxley.API.ValueObjects.IBankingDetails BankingDetails
        {
            get { return BankingDetailsItem; }
            set { BankingDetailsItem = (BankingDetails)value; }
        }
    }
}
