namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>An event that moves value between the business and a card (customer or supplier): sales and purchases.</summary>
    public interface IBaseTransferEvent : IBusinessEventBase
    {
    }
}
