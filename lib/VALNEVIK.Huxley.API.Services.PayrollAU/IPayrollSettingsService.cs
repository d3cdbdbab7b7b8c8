/*
 * Declares the payroll settings service, which reads the settings, inserts defaults, checks for
 * payroll linked accounts and inserts given settings together with the system payroll categories.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PayrollSettings
    /// </summary>
    public interface IPayrollSettingsService : IBusinessObjectService<IPayrollSettings>
    {

        IPayrollSettings GetPayrollSettings();

        IPayrollSettings InsertDefaultPayrollSettings();

        bool PayrollLinkedAccountsExist();

        IPayrollSettings InsertPayrollSettingsAndSystemPayrollCategories(IPayrollSettings settings);
    }
}
