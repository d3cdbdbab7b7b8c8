using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A named value kept for one user; the typed sub-interfaces hold the value.
    /// </summary>
    public interface IUserProperty : IAggregateRoot
    {
        int Id { get; }

        int UserId { get; set; }

        string Name { get; set; }
    }
}
