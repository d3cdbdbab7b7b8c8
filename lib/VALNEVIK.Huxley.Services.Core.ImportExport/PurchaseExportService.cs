using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Exports the purchases of a status [status, type, Identifiers, FromDate, ToDate]: "Open", "Closed" and "Debit"
    /// (a negative amount) bills, "All Bills", "Orders", "Quotes" or "All Purchases", dated in the range, whose
    /// card has the Identifiers. The type (the bill layout) selects nothing: a purchase keeps no layout.
    /// </summary>
    [RegisterProfiledType(typeof(IPurchaseExportService))]
    public class PurchaseExportService : ExportServiceBase<object>, IPurchaseExportService
    {
        public PurchaseExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<object> GetRecords(object[] criterias)
        {
            var status = criterias.Length > 0 ? criterias[0] as string : null;
            var records = new List<object>();
            if (status != "Orders" && status != "Quotes")
            {
                var purchases = CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile).GetAllItems();
                if (status == "Open")
                    purchases = purchases.Where(s => s.IsOpen);
                else if (status == "Closed")
                    purchases = purchases.Where(s => !s.IsOpen);
                else if (status == "Debit")
                    purchases = purchases.Where(s => s.InclusiveAmount.Value < 0);
                records.AddRange(purchases);
            }
            if (status == "Orders" || status == "All Purchases")
                records.AddRange(CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile).GetAllItems());
            if (status == "Quotes" || status == "All Purchases")
                records.AddRange(CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile).GetAllItems());
            if (criterias.Length < 5)
                return records;
            return records.Where(r => InRange(r, "DateOccurred", criterias[3], criterias[4]) && CardHasIdentifiers(r, "CardId", criterias[2]));
        }
    }
}
