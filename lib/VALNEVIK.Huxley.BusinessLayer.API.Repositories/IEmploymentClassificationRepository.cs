using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmploymentClassification
    /// </summary>
    public interface IEmploymentClassificationRepository : IRepository<ISAPIEmploymentClassification>
    {
    }
}
