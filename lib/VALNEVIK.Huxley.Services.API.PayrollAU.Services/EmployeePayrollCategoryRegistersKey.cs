/*
 * An immutable key made of four values, with value equality. Two keys built separately with the
 * same values find the same entry in hash-based collections.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// Finds one payroll category register: the payroll year, the employee's payroll details and the payroll
    /// category with its kind.
    /// </summary>
    public sealed class EmployeePayrollCategoryRegistersKey : IEquatable<EmployeePayrollCategoryRegistersKey>
    {
        public EmployeePayrollCategoryRegistersKey(int year, int employeePayrollDetailsId, int payrollCategoryId, PayrollCategoryType payrollCategoryType)
        {
            Year = year;
            EmployeePayrollDetailsId = employeePayrollDetailsId;
            PayrollCategoryId = payrollCategoryId;
            PayrollCategoryType = payrollCategoryType;
        }

        public int Year { get; }

        public int EmployeePayrollDetailsId { get; }

        public int PayrollCategoryId { get; }

        public PayrollCategoryType PayrollCategoryType { get; }

        /// <summary>
        /// Null gives false, and all four members must match. For example, two keys with the same
        /// year and ids but a different category kind are unequal.
        /// </summary>
        public bool Equals(EmployeePayrollCategoryRegistersKey other)
        {
            return other != null && Year == other.Year && EmployeePayrollDetailsId == other.EmployeePayrollDetailsId
                && PayrollCategoryId == other.PayrollCategoryId && PayrollCategoryType == other.PayrollCategoryType;
        }

        public override bool Equals(object obj)
        {
            // The as cast turns an object of any other type into null, and the typed Equals then
            // rejects it.
            return Equals(obj as EmployeePayrollCategoryRegistersKey);
        }

        public override int GetHashCode()
        {
            // The hash combines the same four members that Equals compares, so equal keys always
            // get equal hashes.
            return HashCode.Combine(Year, EmployeePayrollDetailsId, PayrollCategoryId, PayrollCategoryType);
        }
    }
}
