/*
 * Declares the payroll settings store, adding one parameterless read within a unit of work that
 * returns a single IPayrollSettings.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PayrollSettings
    /// </summary>
    public interface IPayrollSettingsRepository : IRepository<ISAPIPayrollSettings>
    {
        IPayrollSettings GetPayrollSettings(IUnitOfWork uow);
    }
}
