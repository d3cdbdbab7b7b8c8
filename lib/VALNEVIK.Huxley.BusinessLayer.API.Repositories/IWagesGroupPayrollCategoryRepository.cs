/*
 * Declares the wages group payroll category repository with one factory for a system wages group
 * item.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// WagesGroupPayrollCategory
    /// </summary>
    public interface IWagesGroupPayrollCategoryRepository : IRepository<ISAPIWagesGroupPayrollCategory>
    {

        ISAPIWagesGroupPayrollCategory GetNewSystemWagesGroupWages();
    }
}
