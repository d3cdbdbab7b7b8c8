using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmploymentClassification
    /// </summary>
    public interface IEmploymentClassificationRepository : IRepository<ISAPIEmploymentClassification>
    {
        /// <summary>The classification with the description, ignoring case; null when there is none.</summary>
        ISAPIEmploymentClassification GetEmploymentClassificationByName(IDataSession ds, string name);
    }
}
