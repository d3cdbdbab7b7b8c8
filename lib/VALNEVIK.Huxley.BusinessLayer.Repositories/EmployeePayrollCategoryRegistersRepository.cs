using VALNEVIK.Huxley.Services.API.Entities;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The monthly totals of each employee's payroll categories.
    /// </summary>
    public class EmployeePayrollCategoryRegistersRepository : RepositoryBase<EmployeePayrollCategoryRegisters, ISAPIEmployeePayrollCategoryRegisters>, IEmployeePayrollCategoryRegistersRepository
    {
        public ISAPIEmployeePayrollCategoryRegisters GetItemByKey(IUnitOfWork uow, EmployeePayrollCategoryRegistersKey key)
        {
            return Table(uow).FirstOrDefault(r => r.EmployeePayrollDetailsId == key.EmployeePayrollDetailsId && r.PayrollCategoryId == key.PayrollCategoryId
                && r.Year == key.Year && r.Month == key.Month);
        }

        /// <summary>
        /// Saves the register: a new one is added.
        /// </summary>
        public void Update(IDataSession ds, ISAPIEmployeePayrollCategoryRegisters item)
        {
            if (item.IsNew)
            {
                Insert((IUnitOfWork)ds, item);
            }
            else
            {
                Update((IUnitOfWork)ds, item);
            }
        }

        public IEnumerable<ISAPIEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(IUnitOfWork uow, IEnumerable<int> employeePayrollDetailsIds)
        {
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
            return new EmployeePayrollCategoryRegisters
            {
                EmployeePayrollDetailsId = employeePayrollDetailsId,
                PayrollCategoryId = registers.PayrollCategoryId,
                Year = registers.Year,
                Month = registers.Month,
                Amount = registers.Amount,
                Hours = registers.Hours
            };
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
