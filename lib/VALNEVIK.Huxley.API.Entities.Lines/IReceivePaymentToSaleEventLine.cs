namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a customer payment that pays a sale (invoice).
    /// </summary>
    public interface IReceivePaymentToSaleEventLine : IReceivePaymentEventLineBase
    {
        int SaleEventId { get; set; }
    }
}
