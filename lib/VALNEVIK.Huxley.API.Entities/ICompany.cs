using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICompany : IAggregateRoot
    {
        int Id { get; }
    }
}
