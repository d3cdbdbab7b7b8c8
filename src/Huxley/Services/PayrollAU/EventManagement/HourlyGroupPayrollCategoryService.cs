/*
 * Serves hourly group payroll categories on top of the shared payroll category service. It adds
 * the creation of a system hourly group and a lookup of the default gross hours category. That
 * lookup reads the payroll settings and then the category inside one unit of work.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;


namespace Huxley.Services.PayrollAU.EventManagement
{
  [RegisterProfiledType(typeof (IHourlyGroupPayrollCategoryService))]
  [EndpointContract(typeof (IIntHourlyGroupPayrollCategoryService))]
  public class HourlyGroupPayrollCategoryService : PayrollCategoryService<IHourlyGroupPayrollCategory, ISAPIHourlyGroupPayrollCategory>, ISAPIHourlyGroupPayrollCategoryService
  {
    public HourlyGroupPayrollCategoryService(VALNEVIK.Huxley.API.Core.ICompanyFile cf)
      : base(cf)
    {
    }

    public IHourlyGroupPayrollCategory GetNewSystemItem()
    {
      // Relies on the inherited repository being the hourly group repository; any other type fails
      // the cast.
      return ((IHourlyGroupPayrollCategoryRepository) this.Repository).GetNewSystemHourlyGroupWages();
    }

    public IHourlyGroupPayrollCategory GetDefaultGrossHourlyGroup()
    {
      using (IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork())
      {
        // The settings service is created on each call and reads through the same unit of work
        // that the category lookup below uses.
        IPayrollSettings payrollSettings = (((VALNEVIK.Huxley.API.Core.ICompanyFile) this.CompanyFile).Application.CreateService<IPayrollSettingsService>((VALNEVIK.Huxley.API.Core.ICompanyFile) this.CompanyFile) as ISAPIPayrollSettingsService).GetPayrollSettings((IDataSession) uow);
        // Returns null when there are no payroll settings; otherwise it loads the category whose
        // id is stored in the settings through the inherited GetItemById.
        return payrollSettings == null ? (IHourlyGroupPayrollCategory) null : this.GetItemById((IDataSession) uow, payrollSettings.DefaultGrossHoursPayrollCategoryId);
      }
    }
  }
}
