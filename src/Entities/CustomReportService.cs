/*
 * Provides authorized lookups of custom reports, either by name or as the full details list. Each
 * method calls Authorize, opens a unit of work, queries the custom-report repository and copies
 * the rows into a list. Returning from inside the using block still disposes the unit of work, but
 * only after ToList has run.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Services;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ICustomReportService), ProductCode.Company, ComplianceRegion.None)]
    [EndpointContract(typeof(ICustomReportService))]
    public class CustomReportService : BusinessObjectService<ICustomReport, ISAPICustomReport>, ISAPICustomReportService, ICustomReportService
    {
        public CustomReportService(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// The plural method name maps to the repository's GetCustomReportByName, whose result is
        /// handled as a sequence of reports.
        /// </summary>
        public IEnumerable<ICustomReport> GetCustomReportsByName(string reportName)
        {
            this.Authorize();
             using (var uow = CompanyFile.GetNewUnitOfWork())
              {
                 // The as conversion always succeeds, because List<ICustomReport> implements
                 // IEnumerable<ICustomReport>; it only changes the static type.
                 return ((ICustomReportRepository)Repository).GetCustomReportByName(uow, reportName).ToList() as IEnumerable<ICustomReport>;
              }
        }

        public IEnumerable<ICustomReport> GetCustomReportsDetails()
        {
            this.Authorize();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return ((ICustomReportRepository)Repository).GetCustomReportsDetails(uow).ToList() as IEnumerable<ICustomReport>;
            }
        }
    }
}
