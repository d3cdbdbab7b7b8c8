/*
 * A history record of one employee for one payroll year and period. Per-category amounts are kept
 * in memory in the Amount dictionary and reach the database only as the AmountData text. Reading
 * the text rebuilds the dictionary; writing it serialises whatever the dictionary holds at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee payroll history of the company file.
    /// </summary>
    public class EmployeePayrollHistory : EntityBase, ISAPIEmployeePayrollHistory
    {
        /// <summary>
        /// A shallow copy: the copy and this instance share the same Amount dictionary, so a change
        /// to one's amounts shows in the other.
        /// </summary>
        public ISAPIEmployeePayrollHistory Clone()
        {
            return CloneAs<ISAPIEmployeePayrollHistory>();
        }

        public int EmployeeId { get; set; }

        public int PayrollYear { get; set; }

        public int PayrollPeriod { get; set; }

        public EmployeePayrollHistory()
        {
        }

        public EmployeePayrollHistory(int employeeId, int payrollYear, int payrollPeriod)
        {
            EmployeeId = employeeId;
            PayrollYear = payrollYear;
            PayrollPeriod = payrollPeriod;
        }

        /// <summary>
        /// The amounts entered for the period, by payroll category.
        /// </summary>
        [NotMapped]
        public IDictionary<IEmployeePayrollHistoryIndex, decimal> Amount { get; } = new Dictionary<IEmployeePayrollHistoryIndex, decimal>();

        /// <summary>
        /// The amounts as the text column keeps them: "kind:id=amount" items separated by ';'.
        /// </summary>
        public string AmountData
        {
            // Each entry is written as the numeric category type, then ':', the category id, '=',
            // and the invariant-culture amount. For example, type 2 and id 15 with 1250.5 gives
            // "2:15=1250.5". Entries follow the dictionary's enumeration order.
            get { return string.Join(";", Amount.Select(a => (int)a.Key.PayrollCategoryTypeEnum + ":" + a.Key.PayrollCategoryId + "=" + a.Value.ToString(CultureInfo.InvariantCulture))); }
            set
            {
                // Clearing first makes the text the only source of the amounts, so no entry from
                // before survives an assignment.
                Amount.Clear();
                // A null or empty text leaves Amount empty, and empty items such as those made by
                // ";;" are skipped.
                foreach (var item in (value ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = item.Split('=');
                    // The "kind:id" part becomes the key. A repeated key keeps the last amount,
                    // and an item with no '=' or a bad number throws.
                    var index = PayrollCategoryRefText.ReadOne<PayrollCategoryType, EmployeePayrollHistoryIndexVO>(parts[0]);
                    Amount[index] = decimal.Parse(parts[1], CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
