using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user's session on the company file, from login to logout or expiry.
    /// </summary>
    public class LoginSession : EntityBase, ILoginSession
    {
        public Guid SessionId { get; set; }

        public int UserId { get; set; }

        public User User { get; set; }

        public DateTime? LastAccessed { get; set; }

        public DateTime LastHeartbeat { get; set; }

        IUser ILoginSession.User => User;
    }
}
