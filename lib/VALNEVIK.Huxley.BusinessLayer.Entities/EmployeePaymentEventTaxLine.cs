/*
 * Defines the tax line of a pay event, a financial line that only names the shared category id and
 * sets its facet kind to Tax.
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
    /// <summary>The tax withheld from the pay.</summary>
    public class EmployeePaymentEventTaxLine : EmployeePaymentEventFinancialLine, ISAPIEmployeePaymentEventTaxLine
    {
        /// <summary>
        /// Forwards to PayrollCategoryId in both directions and is not stored.
        /// </summary>
        [NotMapped]
        public int TaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Tax;
    }
}
