/*
 * Filters the cash receipts by their DateOccurred for ExportServiceBase to write.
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
    /// <summary>Exports the cash receipts (receive money) dated in [FromDate, ToDate].</summary>
    [RegisterProfiledType(typeof(ICashReceiptExportService))]
    public class CashReceiptExportService : ExportServiceBase<ICashReceiptEvent>, ICashReceiptExportService
    {
        public CashReceiptExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Fewer than two criteria exports every receipt. The dates are compared without their time
        /// of day, so a receipt dated ToDate at 17:30 still counts. A null FromDate or ToDate does
        /// not limit that side.
        /// </summary>
        protected override IEnumerable<ICashReceiptEvent> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<ICashReceiptService>(CompanyFile).GetAllItems()
                .Where(e => criterias.Length < 2 || InRange(e, "DateOccurred", criterias[0], criterias[1]));
        }
    }
}
