using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// EntitlementPayrollCategory
    /// </summary>
    public class EntitlementPayrollCategory : AccountPayrollCategoryBase, ISAPIEntitlementPayrollCategory
    {
        public ISAPIEntitlementPayrollCategory Clone()
        {
            return CloneAs<ISAPIEntitlementPayrollCategory>();
        }
    }
}
