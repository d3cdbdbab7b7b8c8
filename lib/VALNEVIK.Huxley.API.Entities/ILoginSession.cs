using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A user's session on a company file, from login: who, and when it was last used.
    /// </summary>
    public interface ILoginSession
    {
        Guid SessionId { get; }

        IUser User { get; }

        DateTime? LastAccessed { get; set; }

        DateTime LastHeartbeat { get; }
    }
}
