/*
 * Keeps one register row per payroll details, payroll category, category type and year, and
 * returns the row for a key. It looks first among the inserts pending in CurrentChangeSet, then in
 * the table, and otherwise builds a new unsaved row. The caller sets CurrentChangeSet and clears
 * it with ResetCurrentChangeSet. Update inserts rows still marked new and updates the rest, so
 * registers obtained by key can be passed straight back to it.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The monthly totals of each employee's payroll categories.
    /// </summary>
    public class EmployeePayrollCategoryRegistersRepository : RepositoryBase<EmployeePayrollCategoryRegisters, ISAPIEmployeePayrollCategoryRegisters>, IEmployeePayrollCategoryRegistersRepository
    {
        /// <summary>
        /// The register of the key; a new, unsaved one when the category has none for the year yet.
        /// </summary>
        public VALNEVIK.Huxley.DataAccessLayer.ChangeSet CurrentChangeSet { get; set; }

        /// <summary>
        /// After this, GetItemByKey looks only in the table, so rows that are inserted but not yet
        /// saved are no longer found.
        /// </summary>
        public void ResetCurrentChangeSet()
        {
            CurrentChangeSet = null;
        }

        public ISAPIEmployeePayrollCategoryRegisters GetItemByKey(IUnitOfWork uow, EmployeePayrollCategoryRegistersKey key)
        {
            // Checking pending inserts first means two lookups of one key before saving return the
            // same new row, not two rows for that key. With no change set, the ?. yields null and
            // the table is read.
            var pending = CurrentChangeSet?.Inserts.OfType<EmployeePayrollCategoryRegisters>().FirstOrDefault(r => r.EmployeePayrollDetailsId == key.EmployeePayrollDetailsId
                && r.PayrollCategoryId == key.PayrollCategoryId && r.PayrollCategoryType == key.PayrollCategoryType && r.Year == key.Year);
            if (pending != null)
            {
                return pending;
            }
            // All four key parts must match; when no row does, GetNewItem builds one that has not
            // been added to the context.
            return Table(uow).FirstOrDefault(r => r.EmployeePayrollDetailsId == key.EmployeePayrollDetailsId && r.PayrollCategoryId == key.PayrollCategoryId
                    && r.PayrollCategoryType == key.PayrollCategoryType && r.Year == key.Year)
                ?? GetNewItem(key);
        }

        public ISAPIEmployeePayrollCategoryRegisters GetNewItem(EmployeePayrollCategoryRegistersKey key)
        {
            return new EmployeePayrollCategoryRegisters
            {
                EmployeePayrollDetailsId = key.EmployeePayrollDetailsId,
                PayrollCategoryId = key.PayrollCategoryId,
                PayrollCategoryType = key.PayrollCategoryType,
                Year = key.Year
            };
        }

        /// <summary>
        /// Saves the register: a new one is added.
        /// </summary>
        public void Update(IDataSession ds, ISAPIEmployeePayrollCategoryRegisters item)
        {
            // IsNew decides between insert and update; the session is cast to IUnitOfWork, so it
            // must be one.
            if (item.IsNew)
            {
                Insert((IUnitOfWork)ds, item);
            }
            else
            {
                base.Update((IUnitOfWork)ds, item);
            }
        }

        public IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(IUnitOfWork uow, IEnumerable<int> employeePayrollDetailsIds)
        {
            // The ids are materialized once, so the query gets a fixed list for Contains; an empty
            // list returns nothing.
            var ids = employeePayrollDetailsIds.ToList();
            return Table(uow).Where(r => ids.Contains(r.EmployeePayrollDetailsId)).ToList();
        }

        public IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IUnitOfWork uow, int employeePayrollDetailsId, int year)
        {
            return GetRegistersByEmployeePayrollDetailsAndYear(uow, new[] { employeePayrollDetailsId }, year);
        }

        public IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IUnitOfWork uow, IEnumerable<int> employeePayrollDetailsIds, int year)
        {
            var ids = employeePayrollDetailsIds.ToList();
            return Table(uow).Where(r => ids.Contains(r.EmployeePayrollDetailsId) && r.Year == year).ToList();
        }

        /// <summary>
        /// A new register like the given one, for the employee's payroll details.
        /// </summary>
        public ISAPIEmployeePayrollCategoryRegisters GetNewItem(ISAPIEmployeePayrollCategoryRegisters registers, int employeePayrollDetailsId)
        {
            // The clone keeps every value of the source register except two: RecordID is reset to
            // 0 so it is saved as a new row, and the payroll details id is replaced.
            var copy = (EmployeePayrollCategoryRegisters)((EmployeePayrollCategoryRegisters)registers).Clone();
            copy.RecordID = 0;
            copy.EmployeePayrollDetailsId = employeePayrollDetailsId;
            return copy;
        }

        public bool HasRegisters(IDataSession ds)
        {
            return Table(ds).Any();
        }

        public bool HasReferenceToPayrollCategory(IDataSession ds, int payrollCategoryId)
        {
            return Table(ds).Any(r => r.PayrollCategoryId == payrollCategoryId);
        }
    }
}
