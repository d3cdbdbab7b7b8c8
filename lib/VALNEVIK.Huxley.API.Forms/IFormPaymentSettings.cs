using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Forms
{
    /// <summary>
    /// How a customer can pay what a form asks for: direct deposit into the business's bank account, or PayID.
    /// </summary>
    public interface IFormPaymentSettings : IAggregateRoot
    {
        bool EnableDirectDeposit { get; set; }

        string BankNumber { get; set; }

        string AccountNumber { get; set; }

        string AccountName { get; set; }

        string BankName { get; set; }

        bool EnablePayId { get; set; }

        PayIdType PayIdType { get; set; }

        string PayIdValue { get; set; }
    }
}
