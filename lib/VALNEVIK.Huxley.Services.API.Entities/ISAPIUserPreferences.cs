using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// A user's own preferences; new until saved.
    /// </summary>
    public interface ISAPIUserPreferences : IAggregateRoot
    {
        int UserId { get; set; }

        bool IsNew { get; }
    }
}
