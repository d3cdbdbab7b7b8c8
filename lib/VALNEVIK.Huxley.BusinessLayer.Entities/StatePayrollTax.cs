using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// StatePayrollTax
    /// </summary>
    public class StatePayrollTax : EntityBase, ISAPIStatePayrollTax
    {
        public ISAPIStatePayrollTax Clone()
        {
            return CloneAs<ISAPIStatePayrollTax>();
        }
    }
}
