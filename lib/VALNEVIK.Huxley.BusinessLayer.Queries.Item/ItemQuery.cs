using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// The items that meet every criterion added.
    /// </summary>
    public class ItemQuery : Query<ISAPIItem>
    {
    }
}
