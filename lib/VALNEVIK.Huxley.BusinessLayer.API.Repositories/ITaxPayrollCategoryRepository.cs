/*
 * Declares the tax payroll category repository: the generic IRepository plus a name lookup and
 * checks of whether an account or another payroll category is referenced, each taking a data
 * session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The tax payroll categories of a company file.
    /// </summary>
    public interface ITaxPayrollCategoryRepository : IRepository<ISAPITaxPayrollCategory>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);

        ISAPITaxPayrollCategory GetTaxPayrollCategoryByName(IDataSession ds, string name);

        /// <summary>
        /// Each of the four HasReference checks takes a single category id and answers with a bool.
        /// </summary>
        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool HasReferenceToSalaryWagesPayrollCategory(IDataSession ds, int salaryWagesPayrollCategoryId);

        bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId);

        bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId);
    }
}
