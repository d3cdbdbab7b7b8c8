/*
 * Looks up an employment classification by its description, matching without regard to letter
 * case.
 */
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// EmploymentClassification
    /// </summary>
    public class EmploymentClassificationRepository : RepositoryBase<EmploymentClassification, ISAPIEmploymentClassification>, IEmploymentClassificationRepository
    {
        public ISAPIEmploymentClassification GetEmploymentClassificationByName(VALNEVIK.Huxley.API.Core.IDataSession ds, string name)
        {
            // A null name becomes the empty string, so it can match only a classification whose
            // description is empty; ToLower follows the current culture.
            var lower = (name ?? string.Empty).ToLower();
            // Yields the first match the table returns, or null when none matches.
            return Table(ds).FirstOrDefault(c => c.Description.ToLower() == lower);
        }

    }
}
