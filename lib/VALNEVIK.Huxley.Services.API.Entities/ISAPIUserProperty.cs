using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A named value kept for a user.
    /// </summary>
    public interface ISAPIUserProperty : IAggregateRoot
    {
        int UserId { get; set; }

        string Name { get; set; }

        string Value { get; set; }
    }
}
