using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of payroll liability payments.</summary>
    public interface IPayLiabilityEventRepository : IRepository<ISAPIPayLiabilityEvent>
    {
    }
}
