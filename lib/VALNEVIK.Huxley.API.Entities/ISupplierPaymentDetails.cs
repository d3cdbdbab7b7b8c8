using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How a supplier is paid: its bank account, and how and where the remittance advice goes.
    /// </summary>
    public interface ISupplierPaymentDetails : IDomainObject
    {
        int PaymentMethodId { get; set; }

        IBankingDetails BankDetails { get; set; }

        DocumentAction? RemittanceMethod { get; set; }

        string Email { get; set; }
    }
}
