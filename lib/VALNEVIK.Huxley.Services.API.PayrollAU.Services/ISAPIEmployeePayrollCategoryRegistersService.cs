/*
 * Extends the payroll category registers contract with a reference check and with lookups of
 * registers by employee payroll details id. The lookups can cover all years or one year, and take
 * a single id or a batch of ids.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the payroll category registers.
    /// </summary>
    public interface ISAPIEmployeePayrollCategoryRegistersService : IIntEmployeePayrollCategoryRegistersService, ISAPIBusinessObjectService<IEmployeePayrollCategoryRegisters>
    {
        bool HasReferenceToPayrollCategory(IDataSession ds, int payrollCategoryId);

        /// <summary>
        /// Takes no year, so its parameters do not narrow the result by year.
        /// </summary>
        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(IDataSession ds, IEnumerable<int> employeePayrollDetailsIds);

        /// <summary>
        /// Single-id form of the year lookup: one details id and one year.
        /// </summary>
        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IDataSession ds, int employeePayrollDetailsId, int year);

        /// <summary>
        /// Batch form of the overload above; the single year applies to every id in the sequence.
        /// </summary>
        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IDataSession ds, IEnumerable<int> employeePayrollDetailsIds, int year);
    }
}
