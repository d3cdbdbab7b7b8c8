/*
 * Declares the repository of custom reports, with a lookup by report name that can return several
 * reports, and a listing of report details.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICustomReportRepository : IRepository<ISAPICustomReport>
    {
        IEnumerable<ICustomReport> GetCustomReportByName(IUnitOfWork uow, string reportName);

        IEnumerable<ICustomReport> GetCustomReportsDetails(IUnitOfWork uow);

    }
}
