using System;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The user audit: when users logged in, out, or changed their passwords.
    /// </summary>
    public interface IUserAuditService : IService
    {
        DateTime GetLastAccessTime(int userId);
    }
}
