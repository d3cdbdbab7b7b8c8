using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the WagesPayrollCategory service.
    /// </summary>
    public interface ISAPIWagesPayrollCategoryService : IIntWagesPayrollCategoryService, ISAPIBusinessObjectService<IWagesPayrollCategory>
    {
        /// <summary>
        /// Drops the deduction category id from the deduction exemptions of wages categories.
        /// </summary>
        void RemoveWagesDeductionExemption(IDataSession ds, int deductionPayrollCategoryId);

        /// <summary>
        /// Drops the tax category id from the tax exemptions of wages categories.
        /// </summary>
        void RemoveWagesTaxExemption(IDataSession ds, int taxPayrollCategoryId);

        bool IsAccountReferenced(IDataSession ds, int accountId);
    }
}
