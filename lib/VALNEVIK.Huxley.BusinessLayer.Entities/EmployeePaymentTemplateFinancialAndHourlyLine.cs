/*
 * Adds hours and an optional period to a financial template line; the hourly wages and salary
 * template lines build on it.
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
    /// <summary>A wages line: an amount for hours worked in a period.</summary>
    public class EmployeePaymentTemplateFinancialAndHourlyLine : EmployeePaymentTemplateFinancialLine, IEmployeePaymentTemplateFinancialAndHourlyLine
    {
        public decimal Hours { get; set; }

        /// <summary>
        /// Both dates are nullable, so a line need not carry a period.
        /// </summary>
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
