using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PayRun
    /// </summary>
    public interface IPayRunRepository : IRepository<ISAPIPayRun>
    {
    }
}
