using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A user's session on a company file, from login.
    /// </summary>
    public interface ILoginSession
    {
        Guid SessionId { get; }
    }
}
