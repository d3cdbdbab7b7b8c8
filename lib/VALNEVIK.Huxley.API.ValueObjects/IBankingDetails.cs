namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>The bank account a payment goes to, and the text its statement shows.</summary>
    public interface IBankingDetails
    {
        string BankNumber { get; set; }

        string ABAAccountNumber { get; set; }

        string AccountName { get; set; }

        string Detail1 { get; set; }

        int? PaymentMethodId { get; set; }
    }
}
