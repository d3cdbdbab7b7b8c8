namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives payment of customer invoices.
    /// </summary>
    public interface IReceivePaymentEvent : IBusinessEventBase
    {
        global::System.Collections.Generic.IList<VALNEVIK.Huxley.API.Entities.Lines.IReceivePaymentEventLine> Lines { get; }
    }
}
