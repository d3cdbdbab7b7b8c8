using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountBudget : IAggregateRoot
    {
        int Id { get; }
    }
}
