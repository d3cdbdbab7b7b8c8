using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// EmployeePayrollDetails
    /// </summary>
    public class EmployeePayrollDetails : EntityBase, ISAPIEmployeePayrollDetails
    {
        public ISAPIEmployeePayrollDetails Clone()
        {
            return CloneAs<ISAPIEmployeePayrollDetails>();
        }
    }
}
