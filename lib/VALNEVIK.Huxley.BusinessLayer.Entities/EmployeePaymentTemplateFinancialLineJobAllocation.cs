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
    /// <summary>The part of a pay line's amount that goes to a job.</summary>
    public class EmployeePaymentTemplateFinancialLineJobAllocation : EntityBase, IEmployeePaymentTemplateFinancialLineJobAllocation
    {
        public int? FinancialLineId { get; set; }

        public int JobId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>Whether the job has been charged for this part of an expense.</summary>
        public bool IsReimbursed { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);
    }
}
