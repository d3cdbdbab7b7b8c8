using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Exports the sales or purchases of a status [status, type, Identifiers, FromDate, ToDate]: "Open", "Closed" and
    /// credit (a negative amount) invoices or bills, all of them, "Orders", "Quotes" or all three, dated in the range,
    /// whose card has the Identifiers. The type (the layout) selects nothing: a sale or purchase keeps no layout.
    /// </summary>
    public abstract class RegisterExportServiceBase : ExportServiceBase<object>
    {
        private readonly string _credit;
        private readonly string _all;

        /// <param name="credit">the status naming the credits ("Credit", "Debit")</param>
        /// <param name="all">the status naming the invoices or bills, orders and quotes together</param>
        protected RegisterExportServiceBase(ICompanyFile cf, string credit, string all) : base(cf)
        {
            _credit = credit;
            _all = all;
        }

        protected abstract IEnumerable<object> GetEvents();

        protected abstract IEnumerable<object> GetOrders();

        protected abstract IEnumerable<object> GetQuotes();

        protected override IEnumerable<object> GetRecords(object[] criterias)
        {
            var status = criterias.Length > 0 ? criterias[0] as string : null;
            var records = new List<object>();
            if (status != "Orders" && status != "Quotes")
            {
                var events = GetEvents();
                if (status == "Open" || status == "Closed")
                    events = events.Where(e => (bool)GetValue(e, "IsOpen") == (status == "Open"));
                else if (status == _credit)
                    events = events.Where(e => (decimal)GetValue(e, "InclusiveAmount.Value") < 0);
                records.AddRange(events);
            }
            if (status == "Orders" || status == _all)
                records.AddRange(GetOrders());
            if (status == "Quotes" || status == _all)
                records.AddRange(GetQuotes());
            if (criterias.Length < 5)
                return records;
            return records.Where(r => InRange(r, "DateOccurred", criterias[3], criterias[4]) && CardHasIdentifiers(r, "CardId", criterias[2]));
        }
    }
}
