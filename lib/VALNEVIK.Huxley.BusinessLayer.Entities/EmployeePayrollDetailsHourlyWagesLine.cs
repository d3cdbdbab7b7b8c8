/*
 * An hourly wages line of an employee's standard pay that records hours on top of the inherited
 * amount and job. Its typed category id is a view of the inherited PayrollCategoryId column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An hourly wages line of the standard pay.
    /// </summary>
    public class EmployeePayrollDetailsHourlyWagesLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsHourlyWagesLine
    {
        /// <summary>
        /// Not mapped: reads and writes the base PayrollCategoryId, so setting either property
        /// changes both.
        /// </summary>
        [NotMapped]
        public int HourlyWagesPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        public decimal Hours { get; set; }

        [NotMapped]
        public WagesPayrollCategory UpdatedWagesPayrollCategory { get; set; }
    }
}
