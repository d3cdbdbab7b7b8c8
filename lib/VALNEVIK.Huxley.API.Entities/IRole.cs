using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IRole : IAggregateRoot
    {
        int Id { get; }

        string Name { get; }

        string Description { get; }

        bool IsSystem { get; }

        /// <summary>Which built-in role a system role is (none for a role the users made).</summary>
        VALNEVIK.Huxley.API.Enums.SystemRoleId? SystemRoleId { get; }
    }
}
