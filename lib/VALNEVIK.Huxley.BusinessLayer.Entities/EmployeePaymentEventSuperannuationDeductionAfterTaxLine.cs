/*
 * Defines the after-tax superannuation deduction line of a pay event. It adds no data to the
 * financial line and gives the shared category id a name of its own.
 */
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
    /// <summary>A superannuation deduction taken after tax.</summary>
    public class EmployeePaymentEventSuperannuationDeductionAfterTaxLine : EmployeePaymentEventFinancialLine, ISAPIEmployeePaymentEventSuperannuationDeductionAfterTaxLine
    {
        /// <summary>
        /// Reads and writes PayrollCategoryId itself, so there is no separate value to keep in
        /// step.
        /// </summary>
        [NotMapped]
        public int SuperannuationDeductionAfterTaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.SuperannuationDeductionAfterTax;
    }
}
