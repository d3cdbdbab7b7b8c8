using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// The quotes with the number.
    /// </summary>
    public class InvoiceNumberCriterion : PropertyCriterion
    {
        public InvoiceNumberCriterion(string invoiceNumber)
            : base("EventId", invoiceNumber)
        {
        }
    }
}
