using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public class EmployeePayrollCategoryRegisters : EntityBase, ISAPIEmployeePayrollCategoryRegisters
    {
        public ISAPIEmployeePayrollCategoryRegisters Clone()
        {
            return CloneAs<ISAPIEmployeePayrollCategoryRegisters>();
        }
    }
}
