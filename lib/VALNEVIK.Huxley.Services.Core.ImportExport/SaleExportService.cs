/*
 * Feeds the register export with the sale side: sale events, orders and quotes, each read in full
 * from its own service. RegisterExportServiceBase then picks among them by status and filters them
 * by date range and card.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the sales, sale orders and sale quotes (see <see cref="RegisterExportServiceBase"/>).</summary>
    [RegisterProfiledType(typeof(ISaleExportService))]
    public class SaleExportService : RegisterExportServiceBase, ISaleExportService
    {
        /// <summary>
        /// "Credit" keeps only sales whose inclusive amount is below zero. "All Sales" returns all
        /// events, orders and quotes together.
        /// </summary>
        public SaleExportService(ICompanyFile cf) : base(cf, "Credit", "All Sales")
        {
        }

        protected override IEnumerable<object> GetEvents() => CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile).GetAllItems();

        protected override IEnumerable<object> GetOrders() => CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile).GetAllItems();

        protected override IEnumerable<object> GetQuotes() => CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile).GetAllItems();
    }
}
