/*
 * An entitlement line of a pay: it carries hours and an optional start and end date, exposes its
 * category as EntitlementPayrollCategoryId, an unmapped alias of PayrollCategoryId, and reports
 * the Entitlement category type.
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
    /// <summary>The hours an employee accrues of an entitlement.</summary>
    public class EmployeePaymentEventEntitlementLine : EmployeePaymentEventLineBase, ISAPIEmployeePaymentEventEntitlementLine
    {
        [NotMapped]
        public int EntitlementPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Entitlement;

        /// <summary>
        /// EmployeePaymentEvent.Reverse negates these hours.
        /// </summary>
        public decimal Hours { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
