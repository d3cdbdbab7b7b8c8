using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public interface IEmployeePaymentTemplateService : IBusinessObjectService<IEmployeePaymentTemplate>
    {
    }
}
