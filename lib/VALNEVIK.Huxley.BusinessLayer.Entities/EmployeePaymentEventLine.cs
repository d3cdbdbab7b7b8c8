/*
 * Defines the salary line of a pay event, which adds no fields and only fixes its facet kind as
 * wages.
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
    /// <summary>A wages (salary) line of the pay.</summary>
    public class EmployeePaymentEventLine : EmployeePaymentEventFinancialAndHourlyLine, ISAPIEmployeePaymentEventLine
    {
        /// <summary>
        /// Matches the base default; the override keeps this kind of line at Wages.
        /// </summary>
        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Wages;
    }
}
