/*
 * Extends the employee payroll details contract with members that work on details records when
 * related records change. There are checks for references to classifications, funds, categories,
 * accounts and jobs, and members that remove such references. Paired members switch a line between
 * a specific category kind and a user-defined line. There are also deletes and lookups by employee
 * or tax table. Most members take the caller's IDataSession; the two DeleteItem overloads take
 * only an id.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the EmployeePayrollDetails service.
    /// </summary>
    public interface ISAPIEmployeePayrollDetailsService : IIntEmployeePayrollDetailsService, ISAPIBusinessObjectService<IEmployeePayrollDetails>
    {

        bool HasReferencedToEmploymentClassification(IDataSession ds, int employmentClassificationId);

        /// <summary>
        /// Paired with the check above and keyed by the same classification id.
        /// </summary>
        void RemoveEmploymentClassificationReferenced(IDataSession ds, int employmentClassificationId);

        bool HasReferencedToSuperannuationFund(IDataSession ds, int superannuationFundId);

        void RemoveSuperannuationFundReferenced(IDataSession ds, int superannuationFundId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        /// <summary>
        /// Paired with the next member; the two convert in opposite directions for the same
        /// deduction category id. The superannuation expense, before-tax, after-tax and entitlement
        /// pairs below have the same shape.
        /// </summary>
        void ChangeDeductionLineToUserDefineLine(IDataSession ds, int deductionPayrollCategoryId);

        void ChangeUserDefinedLineToDeductionLine(IDataSession ds, int deductionPayrollCategoryId);

        void ChangeSuperannuationExpenseToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationExpenseLine(IDataSession ds, int payrollCategoryId);

        void ChangeSuperannuationDeductionBeforeTaxToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationDeductionBeforeTaxLine(IDataSession ds, int payrollCategoryId);

        void ChangeSuperannuationDeductionAfterTaxToUserDefineLine(IDataSession ds, int payrollCategoryId);

        void ChangeUserDefineToSuperannuationDeductionAfterTaxLine(IDataSession ds, int payrollCategoryId);

        /// <summary>
        /// Takes no data session. The overload below also returns a bool and validation results.
        /// </summary>
        void DeleteItem(int itemToDelete);

        bool DeleteItem(int itemToDelete, out IEnumerable<IValidationResult> results);

        /// <summary>
        /// Returns a single details record for one employee, unlike GetItemsByTaxTable, which
        /// returns a sequence.
        /// </summary>
        IEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(IDataSession dataSession, int employeeId);

        bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId);

        bool HasReferenceToWagesPayrollCategory(IDataSession session, int wagesPayrollCategoryId);

        /// <summary>
        /// Keyed by the same entitlement category id as the check above.
        /// </summary>
        void RemoveReferencedEntitlementAccruals(IDataSession ds, int entitlementPayrollCategoryId);

        bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId);

        void RemoveJobReferenced(IDataSession ds, int jobId);

        bool HasReferenceToAccount(IDataSession session, int accountId);

        bool HasReferencedToCategory(IDataSession session, int categoryId);

        void RemoveCategoryReferenced(IDataSession ds, int categoryId);

        void ChangeEntitlementLineToUserDefineLine(IDataSession ds, int entitlementPayrollCategoryId);

        void ChangeUserDefinedLineToEntitlementLine(IDataSession ds, int entitlementPayrollCategoryId);

        /// <summary>
        /// Returns a sequence, so any number of details records may come back for one tax table id.
        /// </summary>
        IEnumerable<IEmployeePayrollDetails> GetItemsByTaxTable(IDataSession ds, int taxTableId);
    }
}
