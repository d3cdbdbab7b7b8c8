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
    /// Exports the sales of a status [status, type, Identifiers, FromDate, ToDate]: "Open", "Closed" and "Credit"
    /// (a negative amount) invoices, "All Invoices", "Orders", "Quotes" or "All Sales", dated in the range, whose
    /// card has the Identifiers. The type (the invoice layout) selects nothing: a sale keeps no layout.
    /// </summary>
    [RegisterProfiledType(typeof(ISaleExportService))]
    public class SaleExportService : ExportServiceBase<object>, ISaleExportService
    {
        public SaleExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<object> GetRecords(object[] criterias)
        {
            var status = criterias.Length > 0 ? criterias[0] as string : null;
            var records = new List<object>();
            if (status != "Orders" && status != "Quotes")
            {
                var sales = CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile).GetAllItems();
                if (status == "Open")
                    sales = sales.Where(s => s.IsOpen);
                else if (status == "Closed")
                    sales = sales.Where(s => !s.IsOpen);
                else if (status == "Credit")
                    sales = sales.Where(s => s.InclusiveAmount.Value < 0);
                records.AddRange(sales);
            }
            if (status == "Orders" || status == "All Sales")
                records.AddRange(CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile).GetAllItems());
            if (status == "Quotes" || status == "All Sales")
                records.AddRange(CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile).GetAllItems());
            if (criterias.Length < 5)
                return records;
            return records.Where(r => InRange(r, "DateOccurred", criterias[3], criterias[4]) && CardHasIdentifiers(r, "CardId", criterias[2]));
        }
    }
}
