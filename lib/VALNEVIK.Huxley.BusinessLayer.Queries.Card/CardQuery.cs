using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Card
{
    /// <summary>The cards that meet every criterion added.</summary>
    public class CardQuery : Query<ISAPICard>
    {
    }
}
