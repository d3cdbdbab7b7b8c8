/*
 * Declares the password operations on a user's account, each working through a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Security.UserSecurity
{
    /// <summary>
    /// A user's password: made, checked, changed and removed.
    /// </summary>
    public interface IUserSecurityManager
    {
        void CreatePassword(IUnitOfWork uow, string password);

        bool AuthenticateUser(IUnitOfWork uow, string password);

        /// <summary>
        /// This overload takes the old and new passwords and returns a bool; the one below takes
        /// only the new password and returns nothing.
        /// </summary>
        bool ChangePassword(IUnitOfWork uow, string oldPassword, string newPassword);

        void ChangePassword(IUnitOfWork uow, string password);

        void DeletePassword(IUnitOfWork uow);
    }
}
