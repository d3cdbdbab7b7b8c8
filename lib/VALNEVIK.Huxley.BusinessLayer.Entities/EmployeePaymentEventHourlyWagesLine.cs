/*
 * Defines the hourly wages line of a pay event. It adds an optional entitlement category and
 * notes, and gives the shared payroll category id a name for hourly wages.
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
    /// <summary>An hourly wages line of the pay.</summary>
    public class EmployeePaymentEventHourlyWagesLine : EmployeePaymentEventFinancialAndHourlyLine, ISAPIEmployeePaymentEventHourlyWagesLine
    {
        /// <summary>
        /// This alias has no column of its own: both accessors go to PayrollCategoryId, so the two
        /// always agree.
        /// </summary>
        [NotMapped]
        public int HourlyWagesPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Wages;

        public int? EntitlementPayrollCategoryId { get; set; }

        public string Notes { get; set; }
    }
}
