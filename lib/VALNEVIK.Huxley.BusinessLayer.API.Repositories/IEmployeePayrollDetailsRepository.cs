/*
 * Declares the employee payroll details repository contract. It has parameterless factories for
 * every kind of standard pay line, including user-defined deduction, entitlement and super
 * variants, and a factory for entitlement accruals. It looks up details by uid, employee,
 * classification, fund, category, job, tax table or payroll category, and runs reference checks.
 * Helpers inspect a list of lines or compute pay history. The line-list checks take an
 * IUnitOfWork; all other data access goes through an IDataSession.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The payroll details of the employees, their standard pay lines and entitlement accruals.
    /// </summary>
    public interface IEmployeePayrollDetailsRepository : IRepository<ISAPIEmployeePayrollDetails>
    {
        /// <summary>
        /// Salary lines are created as the base IEmployeePayrollDetailsLine type, while hourly
        /// lines get their own IEmployeePayrollDetailsHourlyWagesLine type.
        /// </summary>
        IEmployeePayrollDetailsLine GetNewSalaryLine();

        IEmployeePayrollDetailsHourlyWagesLine GetNewHourlyLine();

        IEmployeePayrollDetailsTaxLine GetNewTaxLine();

        IEmployeePayrollDetailsDeductionLine GetNewDeductionLine();

        IEmployeePayrollDetailsEntitlementLine GetNewEntitlementLine();

        IEmployeePayrollDetailsExpenseLine GetNewExpenseLine();

        /// <summary>
        /// The user-defined deduction, entitlement and super factories return types separate from
        /// the standard ones above them.
        /// </summary>
        IEmployeePayrollDetailsUserDefinedDeductionLine GetNewUserDefinedDeductionLine();

        IEmployeePayrollDetailsUserDefinedEntitlementLine GetNewUserDefinedEntitlementLine();

        IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine GetNewUserDefinedSuperannuationDeductionAfterTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine GetNewUserDefinedSuperannuationDeductionBeforeTaxLine();

        IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine GetNewUserDefinedSuperannuationExpenseLine();

        /// <summary>
        /// Unlike the line factories, this ties an accrual at creation to an entitlement payroll
        /// category id and a payroll year.
        /// </summary>
        IEmployeePayrollDetailsEntitlementAccrual GetNewEntitlementAccrual(int entitlementPayrollCategoryId, int payrollYear);

        /// <summary>
        /// Finds details by their Guid uid, whereas the next method finds them by the employee's
        /// int id.
        /// </summary>
        ISAPIEmployeePayrollDetails FetchRecordGivenUid(IDataSession ds, Guid uid);

        ISAPIEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(IDataSession ds, int employeeId);

        bool HasReferenceToWagesPayrollCategory(IDataSession ds, int wagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession ds, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession ds, int expensePayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        bool HasReferencedToEmploymentClassification(IDataSession ds, int employmentClassificationId);

        bool HasReferencedToSuperannuationFund(IDataSession ds, int superannuationFundId);

        bool HasReferencedToCategory(IDataSession ds, int categoryId);

        bool HasReferenceToAccount(IDataSession ds, int accountId);

        /// <summary>
        /// These lookups return whole ISAPIEmployeePayrollDetails records, whereas the
        /// GetEmployeesWith methods below return int lists.
        /// </summary>
        IEnumerable<ISAPIEmployeePayrollDetails> GetByEmploymentClassification(IDataSession ds, int employmentClassificationId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetBySuperannuationFund(IDataSession ds, int superannuationFundId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetByEmployeeCategory(IDataSession ds, int categoryId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetByEmployeeIds(IDataSession ds, IEnumerable<int> employeeIds);

        IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithJobId(IDataSession ds, int jobId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsByReferencedEntitlementAccrualsPayrollCategory(IDataSession ds, int entitlementPayrollCategoryId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithDeductionLine(IDataSession ds, int deductionPayrollCategoryId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithEntitlementLine(IDataSession ds, int entitlementPayrollCategoryId);

        IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithSuperannuationLine(IDataSession ds, int superannuationPayrollCategoryId);

        /// <summary>
        /// Each GetEmployeesWith method takes an IBasicPayrollCategoryRef instead of a bare id and
        /// returns ints. There is one per line kind: wages, tax, expense, entitlement, deduction,
        /// super expense and the two super deductions.
        /// </summary>
        IEnumerable<int> GetEmployeesWithWagesDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithExpenseDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithEntitlementDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithDeductionDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperExpenseDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionAfterTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        IEnumerable<int> GetEmployeesWithSuperDeductionBeforeTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef);

        /// <summary>
        /// These take no filter besides the session and split employees by hourly or salary pay
        /// basis.
        /// </summary>
        IEnumerable<int> GetEmployeesOnHourlyBasisPayroll(IDataSession ds);

        IEnumerable<int> GetEmployeesOnSalaryBasisPayroll(IDataSession ds);

        /// <summary>
        /// These two return IEmployeePayrollDetails, not the ISAPI type returned by the other
        /// lookups.
        /// </summary>
        IEnumerable<IEmployeePayrollDetails> GetItemsByIds(IDataSession ds, int[] ids);

        IEnumerable<IEmployeePayrollDetails> GetItemsByTaxTable(IDataSession ds, int taxTableId);

        /// <summary>
        /// The three Contains checks inspect a caller-supplied list of
        /// IEmployeePayrollDetailsLineBase lines rather than stored details, inside a unit of work.
        /// </summary>
        bool ContainsSalaryWagesSystemCategoryLine(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines);

        bool ContainsHourlyWagesSystemCategoryLine(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines);

        bool ContainsNotTransitinedLumpSumE(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines);

        /// <summary>
        /// Takes both the payroll year number and its start date, and names the employee by
        /// employee id rather than payroll details id.
        /// </summary>
        IEnumerable<IEmployeePayrollCategoryRegisters> CalculatePayHistory(IDataSession ds, int employeeId, int payrollYear, DateTime payrollYearStart);
    }
}
