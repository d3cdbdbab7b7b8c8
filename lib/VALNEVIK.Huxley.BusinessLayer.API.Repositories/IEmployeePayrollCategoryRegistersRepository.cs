/*
 * Declares the payroll category registers repository, a periodic-value repository keyed by
 * EmployeePayrollCategoryRegistersKey. It adds lookups by payroll details ids and year, existence
 * checks, and a settable current change set that can be reset.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public interface IEmployeePayrollCategoryRegistersRepository : IPeriodicValueRepository<ISAPIEmployeePayrollCategoryRegisters, EmployeePayrollCategoryRegistersKey>
    {
        IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(IUnitOfWork uow, IEnumerable<int> employeePayrollDetailsIds);

        IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IUnitOfWork uow, int employeePayrollDetailsId, int year);

        /// <summary>
        /// This overload of the single-id lookup serves many payroll details ids in one year.
        /// </summary>
        IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IUnitOfWork uow, IEnumerable<int> employeePayrollDetailsIds, int year);

        /// <summary>
        /// Takes an existing registers object together with a payroll details id, rather than
        /// building from nothing.
        /// </summary>
        ISAPIEmployeePayrollCategoryRegisters GetNewItem(ISAPIEmployeePayrollCategoryRegisters registers, int employeePayrollDetailsId);

        bool HasRegisters(IDataSession ds);

        bool HasReferenceToPayrollCategory(IDataSession ds, int payrollCategoryId);

        /// <summary>The unit of work's pending changes, where GetItemByKey also looks for registers not saved yet.</summary>
        VALNEVIK.Huxley.DataAccessLayer.ChangeSet CurrentChangeSet { get; set; }

        void ResetCurrentChangeSet();
    }
}
