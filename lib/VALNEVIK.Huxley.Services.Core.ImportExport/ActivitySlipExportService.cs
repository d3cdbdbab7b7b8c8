/*
 * Reads the activity slips and filters them by date range and by the identifiers of their customer
 * card before ExportServiceBase writes them.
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
    /// <summary>Exports the activity slips dated in [FromDate, ToDate] whose customer card has the Identifiers.</summary>
    [RegisterProfiledType(typeof(IActivitySlipExportService))]
    public class ActivitySlipExportService : ExportServiceBase<IActivitySlip>, IActivitySlipExportService
    {
        public ActivitySlipExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// With fewer than three criteria every slip is exported. For example, [1 March, null,
        /// "AB"] keeps the slips dated on or after 1 March whose customer card has both A and B.
        /// The card service is created once and then reused.
        /// </summary>
        protected override IEnumerable<IActivitySlip> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IActivitySlipService>(CompanyFile).GetAllItems()
                .Where(s => criterias.Length < 3 || (InRange(s, "Date", criterias[0], criterias[1]) && CardHasIdentifiers(s, "CustomerId", criterias[2])));
        }
    }
}
