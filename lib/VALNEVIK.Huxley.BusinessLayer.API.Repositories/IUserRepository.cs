/*
 * Declares the user repository: user creation and lookup by name, usage checks, and login sessions
 * identified by a Guid.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserRepository : IRepository<ISAPIUser>
    {
        ISAPIUser GetNewItem(string userName, bool asSystemUser);

        ISAPIUser GetUserByUserName(IUnitOfWork uow, string userName);

        bool HasUsage(IUnitOfWork uow, int userId);

        bool MultipleUsersExist(IUnitOfWork uow);

        ILoginSession CreateNewLoginSession(IUnitOfWork uow, ISAPIUser user);

        ILoginSession GetLoginSession(IUnitOfWork uow, Guid sessionId, ISAPIUser user);

        /// <summary>
        /// An overload that identifies the user by name instead of by an ISAPIUser object.
        /// </summary>
        ILoginSession GetLoginSession(IUnitOfWork uow, Guid sessionId, string userName);

        /// <summary>
        /// Takes a network mode flag and an expiry interval and returns nothing.
        /// </summary>
        void DeleteLoginSessions(IUnitOfWork uow, bool networkMode, TimeSpan loginSessionExpiryInterval);

        void Logout(IUnitOfWork uow, Guid sessionId);

        /// <summary>
        /// Takes the same kind of expiry interval as DeleteLoginSessions and returns user names.
        /// </summary>
        IList<string> GetAllUsersLoggedIntoCompanyFile(IUnitOfWork uow, TimeSpan loginSessionExpiryInterval);
    }
}
