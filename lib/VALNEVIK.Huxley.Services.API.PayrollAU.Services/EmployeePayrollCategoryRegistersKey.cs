using System;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// Finds one payroll category register: the employee's payroll details, the payroll category, the year and
    /// the month.
    /// </summary>
    public sealed class EmployeePayrollCategoryRegistersKey : IEquatable<EmployeePayrollCategoryRegistersKey>
    {
        public EmployeePayrollCategoryRegistersKey(int employeePayrollDetailsId, int payrollCategoryId, int year, int month)
        {
            EmployeePayrollDetailsId = employeePayrollDetailsId;
            PayrollCategoryId = payrollCategoryId;
            Year = year;
            Month = month;
        }

        public int EmployeePayrollDetailsId { get; }

        public int PayrollCategoryId { get; }

        public int Year { get; }

        public int Month { get; }

        public bool Equals(EmployeePayrollCategoryRegistersKey other)
        {
            return other != null && EmployeePayrollDetailsId == other.EmployeePayrollDetailsId && PayrollCategoryId == other.PayrollCategoryId
                && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EmployeePayrollCategoryRegistersKey);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(EmployeePayrollDetailsId, PayrollCategoryId, Year, Month);
        }
    }
}
