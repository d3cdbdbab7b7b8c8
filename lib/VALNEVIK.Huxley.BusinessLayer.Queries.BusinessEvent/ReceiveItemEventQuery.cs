using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>
    /// The receipts of items that meet every criterion added.
    /// </summary>
    public class ReceiveItemEventQuery : Query<ISAPIReceiveItemEvent>
    {
    }
}
