using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IRole : IAggregateRoot
    {
        int Id { get; }

        string Name { get; }

        bool IsSystem { get; }
    }
}
