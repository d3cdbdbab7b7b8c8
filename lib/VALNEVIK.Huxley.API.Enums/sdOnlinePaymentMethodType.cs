namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>How a customer pays a sale online: with a stored payment token, or through a payment link.</summary>
    public enum sdOnlinePaymentMethodType
    {
        PaymentToken = 0,
        Link = 1
    }
}
