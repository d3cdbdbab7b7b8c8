/*
 * Extends the company settings with one business-day flag per weekday, a last purchase invoice
 * number beside the inherited last sale one, optional default payment method records for customers
 * and suppliers, and a get-only AOAccountantId.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IIntCompanySettings : ICompanySettings
    {
        bool ExcludeARLForms { get; set; }

        int? AOAccountantId { get; }
        int? DefaultCustomerPaymentMethodRecordId { get; set; }

        int? DefaultSupplierPaymentMethodRecordId { get; set; }

        /// <summary>
        /// Each weekday's flag is set on its own, so any mix of business days can be stored.
        /// </summary>
        bool IsSundayBusinessDay { get; set; }

        bool IsMondayBusinessDay { get; set; }

        bool IsTuesdayBusinessDay { get; set; }

        bool IsWednesdayBusinessDay { get; set; }

        bool IsThursdayBusinessDay { get; set; }

        bool IsFridayBusinessDay { get; set; }

        bool IsSaturdayBusinessDay { get; set; }

        int LastPurchInvoiceNumber { get; set; }
    }
}
