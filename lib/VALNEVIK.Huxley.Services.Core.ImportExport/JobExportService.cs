/*
 * Supplies every job in the company file for export, read through the job service that the
 * application creates for this company file.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the jobs.</summary>
    [RegisterProfiledType(typeof(IJobExportService))]
    public class JobExportService : ExportServiceBase<IJob>, IJobExportService
    {
        public JobExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<IJob> GetRecords(object[] criterias)
        {
            // The criteria are ignored, so an export always covers the whole job list, unfiltered.
            return CompanyFile.Application.CreateService<IJobService>(CompanyFile).GetAllItems();
        }
    }
}
