using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of employee pays.</summary>
    public interface IEmployeePaymentEventRepository : IRepository<ISAPIEmployeePaymentEvent>
    {
    }
}
