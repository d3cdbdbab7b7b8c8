/*
 * Declares the user service for a company file, built on IService rather than the generic
 * business-object service. Most members identify users by their string user name, and GetItemById
 * uses an int id. Login yields an ILoginSession, which is later addressed by its Guid together
 * with the user name in Logout and GetLoginSession.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The users of a company file: their logins, passwords and roles.
    /// </summary>
    public interface IUserService : IService
    {
        /// <summary>
        /// Returns the session whose Guid, together with the same userName, is what Logout and
        /// GetLoginSession expect.
        /// </summary>
        ILoginSession Login(string userName, string password);

        void Logout(Guid session, string userName);

        void ChangePassword(string userName, string oldpassword, string newpassword);

        IUser CreateNewUser(string userName, string password);

        /// <summary>
        /// The roles here are int ids. The longer overloads below split between int and
        /// SystemRoleId lists.
        /// </summary>
        IUser CreateNewUser(string userName, string password, IEnumerable<int> roleIds);

        IUser CreateNewUser(string userName, string password, string userEmail, string mydotIdentity, bool isAdvisor,
            bool setupOnlineAccess, bool isOnlineAdministrator, IEnumerable<int> roleIds);

        /// <summary>
        /// Differs from the overload above only in the role list's element type. A call passing
        /// null for roleIds matches both overloads and does not compile without a cast.
        /// </summary>
        IUser CreateNewUser(string userName, string password, string userEmail, string mydotIdentity, bool isAdvisor,
            bool setupOnlineAccess, bool isOnlineAdministrator, IEnumerable<SystemRoleId> roleIds);

        IUser CreateSystemUser(string userName, string password);

        void LinkMydotUser(string userName, string mydotUsername);

        void DeleteUser(string userName);

        void ResetPassword(string userName, string password);

        void MakeUserInactive(string userName);

        void MakeUserActive(string userName);

        IUser GetUser(string userName);

        IUser GetItemById(int id);

        IEnumerable<IUser> GetAllUsers();

        bool MultipleUsersExist();

        /// <summary>
        /// Takes a setupOnlineAccess flag, which also appears in the longer CreateNewUser
        /// overloads.
        /// </summary>
        void UpdateUser(IUser user, bool setupOnlineAccess);

        IEnumerable<string> GetAllUsersLoggedIntoCompanyFile();

        ILoginSession GetLoginSession(Guid sessionId, string userName);
    }
}
