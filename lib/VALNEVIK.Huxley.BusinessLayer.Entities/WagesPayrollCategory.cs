using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// WagesPayrollCategory
    /// </summary>
    public class WagesPayrollCategory : AccountPayrollCategoryBase, ISAPIWagesPayrollCategory
    {
        public ISAPIWagesPayrollCategory Clone()
        {
            return CloneAs<ISAPIWagesPayrollCategory>();
        }
    }
}
