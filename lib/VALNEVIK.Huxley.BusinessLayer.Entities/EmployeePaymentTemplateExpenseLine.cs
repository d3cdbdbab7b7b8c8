/*
 * Defines an employer expense line of a pay template, a financial line with the expense account it
 * is charged to.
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
    /// <summary>An employer expense of the pay.</summary>
    public class EmployeePaymentTemplateExpenseLine : EmployeePaymentTemplateFinancialLine, IEmployeePaymentTemplateExpenseLine
    {
        /// <summary>
        /// Forwards to PayrollCategoryId; nothing is stored under this name.
        /// </summary>
        [NotMapped]
        public int ExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public override PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Expense;

        /// <summary>
        /// Not nullable here, unlike ExpenseAccountId on the superannuation expense lines.
        /// </summary>
        public int ExpenseAccountId { get; set; }
    }
}
