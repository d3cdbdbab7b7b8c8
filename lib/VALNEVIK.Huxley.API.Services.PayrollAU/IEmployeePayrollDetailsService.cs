/*
 * Works on each employee's payroll setup. It provides factories for each kind of detail line, both
 * standard and user-defined, and lookups of the employees whose details hold a line for a payroll
 * category. It also does a bulk update of those lines and computes pay history, entitlement
 * accruals and standard pay. The category-based methods all take an IBasicPayrollCategoryRef,
 * which GetNewBasicPayrollCategoryRefVO builds from a category id and type, so a caller can build
 * one reference and reuse it.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePayrollDetails
    /// </summary>
    public interface IEmployeePayrollDetailsService : IBusinessObjectService<IEmployeePayrollDetails>
    {
        IEmployeePayrollDetailsLine GetNewSalaryLine();

        IEmployeePayrollDetailsHourlyWagesLine GetNewHourlyLine();

        IEmployeePayrollDetailsDeductionLine GetNewDeductionLine();

        IEmployeePayrollDetailsEntitlementLine GetNewEntitlementLine();

        IEmployeePayrollDetailsExpenseLine GetNewExpenseLine();

        IEmployeePayrollDetailsUserDefinedDeductionLine GetNewUserDefinedDeductionLine();

        IEmployeePayrollDetailsUserDefinedEntitlementLine GetNewUserDefinedEntitlementLine();

        IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine GetNewUserDefinedSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine GetNewUserDefinedSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine GetNewUserDefinedSuperannuationExpenseLine();

        /// <summary>
        /// Finds the details by the employee's id, not by the id of the details themselves.
        /// </summary>
        IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(int employeeId);

        IEmployeePayrollDetailsTaxLine GetNewTaxLine();

        IEmployeeTerminationDetails GetNewEmployeeTerminationDetailsVO(DateTime terminationDate);

        IBasicPayrollCategoryRef GetNewBasicPayrollCategoryRefVO(int payrollCategoryId, PayrollCategoryType type);

        /// <summary>
        /// Each GetEmployeesWith method returns ids for a single kind of line, so finding every use
        /// of a category across kinds takes one call per kind.
        /// </summary>
        IEnumerable<int> GetEmployeesWithWagesDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithEntitlementDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithDeductionDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperExpenseDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionAfterTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionBeforeTaxDetailLine(IBasicPayrollCategoryRef payrollCategoryRef);

        /// <summary>
        /// Computes an hourly line's standard pay from the wages category and the employee's
        /// details, and returns the amount as a decimal.
        /// </summary>
        decimal RecalculateStandardPay(IEmployeePayrollDetailsHourlyWagesLine hourlyWagesLine, IWagesPayrollCategory item, IEmployeePayrollDetails employeePayrollDetail);

        /// <summary>
        /// Takes both the ids to remove the category's line from and the ids to add it to, so one
        /// call applies both changes.
        /// </summary>
        void UpdateEmployeesWithPayrollDetailLine(IBasicPayrollCategoryRef payrollCategoryRef, IEnumerable<int> removeFromEmployees, IEnumerable<int> addToEmployees);

        IEmployeePayrollDetailsLineBase GetPayrollDetailsLine(IBasicPayrollCategoryRef payrollCategoryRef, int empPayrollDetailsId, IWagesPayrollCategory entity);

        IEmployeePayrollDetailsEntitlementAccrual GetNewEntitlementAccrual(int entitlementPayrollCategoryId, int payrollYear);

        /// <summary>
        /// Returns registers, the same type that the registers service reads, worked out from the
        /// employee's pay history for the year that yearOffset selects.
        /// </summary>
        IEnumerable<IEmployeePayrollCategoryRegisters> GetCalculatedPayHistory(int employeeId, int yearOffset);

        IEnumerable<int> GetEmployeesOnHourlyBasisPayroll();

        IEnumerable<int> GetEmployeesOnSalaryBasisPayroll();

        /// <summary>
        /// Loads the details for an array of ids in one call rather than one at a time.
        /// </summary>
        IEnumerable<IEmployeePayrollDetails> GetItemsByIds(int[] ids);
    }
}
