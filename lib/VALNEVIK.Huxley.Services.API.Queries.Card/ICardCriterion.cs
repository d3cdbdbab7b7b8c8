using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Queries.Card
{
    /// <summary>A condition on cards that a card query can hold.</summary>
    public interface ICardCriterion : IQueryCriterion<ISAPICard>
    {
    }
}
