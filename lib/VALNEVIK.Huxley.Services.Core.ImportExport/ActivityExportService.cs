/*
 * Feeds every activity from the activity service to ExportServiceBase, which writes one line per
 * activity.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the activities (the details of each activity).</summary>
    [RegisterProfiledType(typeof(IActivityExportService))]
    public class ActivityExportService : ExportServiceBase<IActivity>, IActivityExportService
    {
        public ActivityExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// The criteria are accepted but not read, so the list is the service's full set, and
        /// ExportServiceBase applies the column mappings to each activity.
        /// </summary>
        protected override IEnumerable<IActivity> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IActivityService>(CompanyFile).GetAllItems();
        }
    }
}
