namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>How far one instalment of an invoice's payment schedule has been paid.</summary>
    public enum InvoicePaymentScheduleStatus
    {
        NotPaid = 0,
        PartialPaid = 1,
        FullyPaid = 2
    }
}
