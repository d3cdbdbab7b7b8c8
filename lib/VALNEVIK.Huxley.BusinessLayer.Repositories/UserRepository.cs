/*
 * Manages users, their role links and their login sessions. Each unit of work is cast to
 * HuxleyDataContext to reach the tables other than users. Single-user reads go through WithRoles,
 * which fills RoleIds and IsAdministrator from the role tables, and Insert and Delete keep the
 * UserRole rows in step with the user. Sessions are created with a new Guid and the current time,
 * looked up by id with an owner check, and removed by id or by age against an expiry interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Users with their roles (UserRole), and their login sessions.
    /// </summary>
    public class UserRepository : RepositoryBase<User, ISAPIUser>, IUserRepository
    {
        public ISAPIUser GetNewItem(string userName, bool asSystemUser)
        {
            // UserSince keeps only the date part of the current services time, and the display
            // name starts out equal to the user name.
            return new User { UserName = userName, Name = userName, IsSystem = asSystemUser, UserSince = DateUtility.NowForServices().Date };
        }

        public override ISAPIUser GetItemById(IUnitOfWork uow, int id)
        {
            // An id with no matching user gives null, because WithRoles passes null straight
            // through.
            return WithRoles(uow, Table(uow).FirstOrDefault(u => u.RecordID == id));
        }

        /// <summary>
        /// Every user, read from the file; what a caller then does with each user (decoding its
        /// linked identity, for one) runs in memory.
        /// </summary>
        public override IQueryable<ISAPIUser> GetAllItemsE(IUnitOfWork uow)
        {
            return base.GetAllItemsE(uow).ToList().AsQueryable();
        }

        public ISAPIUser GetUserByUserName(IUnitOfWork uow, string userName)
        {
            // A null name returns null before ToLower could throw.
            if (userName == null)
            {
                return null;
            }
            var lower = userName.ToLower();
            // Both sides are lower-cased, so "Admin" and "admin" find the same user; the first
            // match is returned.
            return WithRoles(uow, Table(uow).FirstOrDefault(u => u.UserName.ToLower() == lower));
        }

        public new void Insert(IUnitOfWork uow, ISAPIUser item)
        {
            var user = (User)item;
            Table(uow).InsertOnSubmit(user);
            var roles = Context(uow).GetTable<UserRole>();
            // Distinct stops a role listed twice from producing two UserRole rows; each link
            // refers to the User object rather than to an id.
            foreach (var roleId in user.RoleIds.Distinct())
            {
                roles.InsertOnSubmit(new UserRole { User = user, RoleId = roleId });
            }
        }

        public new void Delete(IUnitOfWork uow, ISAPIUser item)
        {
            var roles = Context(uow).GetTable<UserRole>();
            // The user's role links are queued for deletion first, and the user itself after them.
            roles.DeleteAllOnSubmit(roles.Where(r => r.UserId == item.Id).ToList());
            Table(uow).DeleteOnSubmit((User)item);
        }

        public bool HasUsage(IUnitOfWork uow, int userId)
        {
            // Any login session that refers to the user counts as usage, whatever its age.
            return Context(uow).GetTable<LoginSession>().Any(s => s.UserId == userId);
        }

        public bool MultipleUsersExist(IUnitOfWork uow)
        {
            // System users are left out, so this is true only when there are two or more
            // non-system users.
            return Table(uow).Count(u => !u.IsSystem) > 1;
        }

        public ILoginSession CreateNewLoginSession(IUnitOfWork uow, ISAPIUser user)
        {
            var now = DateUtility.NowForServices();
            // LastAccessed and LastHeartbeat start at the same moment; the session is queued for
            // insert and returned before it is saved.
            var session = new LoginSession { SessionId = Guid.NewGuid(), User = (User)user, LastAccessed = now, LastHeartbeat = now };
            Context(uow).GetTable<LoginSession>().InsertOnSubmit(session);
            return session;
        }

        public ILoginSession GetLoginSession(IUnitOfWork uow, Guid sessionId, ISAPIUser user)
        {
            var session = Context(uow).GetTable<LoginSession>().Include(s => s.User).FirstOrDefault(s => s.SessionId == sessionId);
            // A null user skips the owner check; a session that belongs to another user gives
            // null, as if it did not exist.
            return session == null || (user != null && session.UserId != user.Id) ? null : session;
        }

        public ILoginSession GetLoginSession(IUnitOfWork uow, Guid sessionId, string userName)
        {
            var session = Context(uow).GetTable<LoginSession>().Include(s => s.User).FirstOrDefault(s => s.SessionId == sessionId);
            // Works like the user overload but compares the owner's user name, ignoring case;
            // Include loads User so that session.User is filled for that comparison.
            return session == null || (userName != null && !string.Equals(session.User.UserName, userName, StringComparison.OrdinalIgnoreCase))
                ? null
                : session;
        }

        /// <summary>
        /// Deletes the sessions not used within the expiry interval.
        /// </summary>
        public void DeleteLoginSessions(IUnitOfWork uow, bool networkMode, TimeSpan loginSessionExpiryInterval)
        {
            // For example, with a 30-minute interval at 10:00, sessions last accessed before 09:30
            // are removed, and one accessed at exactly 09:30 stays.
            var limit = DateUtility.NowForServices() - loginSessionExpiryInterval;
            var sessions = Context(uow).GetTable<LoginSession>();
            sessions.DeleteAllOnSubmit(sessions.Where(s => s.LastAccessed < limit).ToList());
        }

        public void Logout(IUnitOfWork uow, Guid sessionId)
        {
            var sessions = Context(uow).GetTable<LoginSession>();
            // An unknown session id queues nothing.
            sessions.DeleteAllOnSubmit(sessions.Where(s => s.SessionId == sessionId).ToList());
        }

        public IList<string> GetAllUsersLoggedIntoCompanyFile(IUnitOfWork uow, TimeSpan loginSessionExpiryInterval)
        {
            // A zero interval sets no age limit, because MinValue lets every session through;
            // Distinct lists a user with several sessions only once.
            var limit = loginSessionExpiryInterval == TimeSpan.Zero ? DateTime.MinValue : DateUtility.NowForServices() - loginSessionExpiryInterval;
            return Context(uow).GetTable<LoginSession>()
                .Where(s => s.LastAccessed >= limit)
                .Select(s => s.User.UserName)
                .Distinct()
                .ToList();
        }

        private static HuxleyDataContext Context(IUnitOfWork uow)
        {
            return (HuxleyDataContext)uow;
        }

        /// <summary>
        /// Fills in the user's role ids, and whether one of them is the administrator role.
        /// </summary>
        private static ISAPIUser WithRoles(IUnitOfWork uow, User user)
        {
            if (user == null)
            {
                return null;
            }
            // RoleIds is overwritten from the stored UserRole rows; the local copy lets the Role
            // query use Contains over that list.
            user.RoleIds = Context(uow).GetTable<UserRole>().Where(r => r.UserId == user.RecordID).Select(r => r.RoleId).ToList();
            var roleIds = user.RoleIds;
            // True when any role linked to the user has the administrator system role id; a user
            // with no roles gets false.
            user.IsAdministrator = Context(uow).GetTable<Role>()
                .Any(r => roleIds.Contains(r.RecordID) && r.SystemRoleId == SystemRoleId.AdministratorRole);
            return user;
        }
    }
}
