namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// How a customer pays a sale online: with a stored payment token (1, what the sale service gives a sale that has
    /// none, the first version's way), or through a payment link (what a draft made through the API gets).
    /// </summary>
    public enum sdOnlinePaymentMethodType
    {
        PaymentToken = 1,
        Link = 2
    }
}
