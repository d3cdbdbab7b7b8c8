/*
 * Adds a factory for system wages group entries to the inherited repository behaviour.
 */
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// WagesGroupPayrollCategory
    /// </summary>
    public class WagesGroupPayrollCategoryRepository : RepositoryBase<WagesGroupPayrollCategory, ISAPIWagesGroupPayrollCategory>, IWagesGroupPayrollCategoryRepository
    {
        public ISAPIWagesGroupPayrollCategory GetNewSystemWagesGroupWages()
        {
            // Only IsSystem is set; every other field keeps its default, and nothing is saved
            // here.
            return new WagesGroupPayrollCategory { IsSystem = true };
        }
    }
}
