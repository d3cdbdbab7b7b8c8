/*
 * Filters the contact logs by date and by the identifier letters of their card for
 * ExportServiceBase to write.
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
    /// <summary>Exports the contact logs dated in [FromDate, ToDate] whose card has the Identifiers.</summary>
    [RegisterProfiledType(typeof(IContactLogExportService))]
    public class ContactLogExportService : ExportServiceBase<IContactLog>, IContactLogExportService
    {
        public ContactLogExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// The filter needs all three criteria, and with fewer every log is exported. A log's
        /// ContactDate is compared by day. Its CardId is looked up through the card service only
        /// when identifier letters were given.
        /// </summary>
        protected override IEnumerable<IContactLog> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IContactLogService>(CompanyFile).GetAllItems()
                .Where(l => criterias.Length < 3 || (InRange(l, "ContactDate", criterias[0], criterias[1]) && CardHasIdentifiers(l, "CardId", criterias[2])));
        }
    }
}
