/*
 * Filters the general journal entries by DateOccurred for ExportServiceBase to write.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the general journal entries dated in [FromDate, ToDate].</summary>
    [RegisterProfiledType(typeof(IGeneralJournalExportService))]
    public class GeneralJournalExportService : ExportServiceBase<IGeneralAccountingEvent>, IGeneralJournalExportService
    {
        public GeneralJournalExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Fewer than two criteria exports every entry. Otherwise an entry is kept when its date,
        /// taken as a day, lies between the bounds inclusive. A null bound leaves that end open,
        /// and an undated entry needs both bounds null.
        /// </summary>
        protected override IEnumerable<IGeneralAccountingEvent> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IGeneralAccountingService>(CompanyFile).GetAllItems()
                .Where(e => criterias.Length < 2 || InRange(e, "DateOccurred", criterias[0], criterias[1]));
        }
    }
}
