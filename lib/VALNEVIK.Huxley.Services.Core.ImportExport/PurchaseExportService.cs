/*
 * Feeds the register export with the purchase side: purchase events, orders and quotes, each read
 * in full from its own service. RegisterExportServiceBase then picks among them by status and
 * filters them by date range and card.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the purchases, purchase orders and purchase quotes (see <see cref="RegisterExportServiceBase"/>).</summary>
    [RegisterProfiledType(typeof(IPurchaseExportService))]
    public class PurchaseExportService : RegisterExportServiceBase, IPurchaseExportService
    {
        /// <summary>
        /// "Debit" is the status that keeps only purchases with a negative inclusive amount. "All
        /// Purchases" is the status that adds orders and quotes to all the events.
        /// </summary>
        public PurchaseExportService(ICompanyFile cf) : base(cf, "Debit", "All Purchases")
        {
        }

        protected override IEnumerable<object> GetEvents() => CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile).GetAllItems();

        protected override IEnumerable<object> GetOrders() => CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile).GetAllItems();

        protected override IEnumerable<object> GetQuotes() => CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile).GetAllItems();
    }
}
