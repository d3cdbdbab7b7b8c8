/*
 * Adds four members to the deduction payroll category contract. Each takes the caller's
 * IDataSession and one integer id. Three are yes/no reference checks, against an hourly wages
 * category, a salary wages category or an account. The fourth is a void call keyed by a tax
 * category id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the DeductionPayrollCategory service.
    /// </summary>
    public interface ISAPIDeductionPayrollCategoryService : IIntDeductionPayrollCategoryService, ISAPIBusinessObjectService<IDeductionPayrollCategory>
    {
        /// <summary>
        /// Returns a bool. The superannuation and expense category contracts declare the same
        /// check.
        /// </summary>
        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryWagesPayrollCategoryId);

        void RemoveDeductionTaxExemption(IDataSession ds, int taxPayrollCategoryId);

        bool IsAccountReferenced(IDataSession session, int accountId);
    }
}
