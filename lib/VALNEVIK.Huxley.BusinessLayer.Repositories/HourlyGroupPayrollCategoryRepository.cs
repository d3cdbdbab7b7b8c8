/*
 * Stores hourly group payroll categories and makes new ones flagged as system categories.
 */
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// HourlyGroupPayrollCategory
    /// </summary>
    public class HourlyGroupPayrollCategoryRepository : RepositoryBase<HourlyGroupPayrollCategory, ISAPIHourlyGroupPayrollCategory>, IHourlyGroupPayrollCategoryRepository
    {
        public ISAPIHourlyGroupPayrollCategory GetNewSystemHourlyGroupWages()
        {
            // The category is only created here and stays unsaved until the caller inserts it.
            return new HourlyGroupPayrollCategory { IsSystem = true };
        }
    }
}
