/*
 * Extends the generic business object service for wages group payroll categories with a factory
 * for a new system item and a getter for the default gross wages group.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// WagesGroupPayrollCategory
    /// </summary>
    public interface IWagesGroupPayrollCategoryService : IBusinessObjectService<IWagesGroupPayrollCategory>
    {
        VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesGroupPayrollCategory GetNewSystemItem();

        VALNEVIK.Huxley.API.Entities.PayrollAU.IWagesGroupPayrollCategory GetDefaultGrossWagesGroup();
    }
}
