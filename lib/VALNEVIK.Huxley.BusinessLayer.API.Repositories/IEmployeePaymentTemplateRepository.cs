using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public interface IEmployeePaymentTemplateRepository : IRepository<ISAPIEmployeePaymentTemplate>
    {
    }
}
