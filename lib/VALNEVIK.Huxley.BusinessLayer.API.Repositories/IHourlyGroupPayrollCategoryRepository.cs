/*
 * Declares the hourly group payroll category repository, adding one factory that returns a new
 * system hourly group wages category.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// HourlyGroupPayrollCategory
    /// </summary>
    public interface IHourlyGroupPayrollCategoryRepository : IRepository<ISAPIHourlyGroupPayrollCategory>
    {

        ISAPIHourlyGroupPayrollCategory GetNewSystemHourlyGroupWages();
    }
}
