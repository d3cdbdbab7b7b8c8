/*
 * Reads custom reports from the unit of work, either those with one name or all of them sorted by
 * name.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CustomReportRepository : RepositoryBase<CustomReport, ISAPICustomReport>, ICustomReportRepository
    {
        public IEnumerable<ICustomReport> GetCustomReportByName(IUnitOfWork uow, string reportName)
        {
            // Yields every report with the name, which may be several or none.
            return Table(uow).Where(r => r.Name == reportName);
        }

        public IEnumerable<ICustomReport> GetCustomReportsDetails(IUnitOfWork uow)
        {
            // Every report, ordered by name.
            return Table(uow).OrderBy(r => r.Name);
        }
    }
}
