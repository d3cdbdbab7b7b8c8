/*
 * Sets, checks, changes and removes the password of the one user passed to the constructor,
 * through that user's UserData row. SetPassword fills D1 with the password type, D2 with the hash
 * and D3 with a fresh random salt, and AuthenticateUser reads D1 to pick the matching check. The
 * two-password ChangePassword verifies the old one first, then calls the one-password form, which
 * creates the row if the user has none.
 */
using System.Security.Cryptography;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Security.UserSecurity;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Cryptography;

namespace VALNEVIK.Huxley.BusinessLayer.Security.UserSecurity
{
    /// <summary>
    /// A user's password, kept as a salted SHA-256 hash in UserData. Passwords of older files, kept as MD5
    /// hashes of the upper-cased password, the user's record id and the Julian day the user was made, are
    /// still checked, and are hashed anew when they change.
    /// </summary>
    public class UserSecurityManager : IUserSecurityManager
    {
        private readonly IUserDataRepository _userDataRepository;
        private readonly ISAPIUser _user;

        public UserSecurityManager(IUserDataRepository userDataRepository, ISAPIUser user)
        {
            _userDataRepository = userDataRepository;
            _user = user;
        }

        public void CreatePassword(IUnitOfWork uow, string password)
        {
            // Both User and UserId are set; User is null when the given user is not the User
            // entity type, which leaves only the id.
            var data = new UserData { User = _user as User, UserId = _user.Id };
            SetPassword(data, password);
            _userDataRepository.Insert(uow, data);
        }

        public bool AuthenticateUser(IUnitOfWork uow, string password)
        {
            var data = _userDataRepository.GetByUserId(uow, _user.Id);
            // With no row, or no stored hash, the user cannot be authenticated by password.
            if (data == null || data.D2 == null)
            {
                return false;
            }
            // A null password is checked as an empty string, the same way SetPassword hashes a
            // null password.
            password = password ?? string.Empty;
            switch ((PasswordType)data.D1)
            {
                case PasswordType.Sha2:
                    return CryptographyHelper.VerifySHA256Hash(password, data.D2, data.D3);
                case PasswordType.MD5:
                    // Without a UserSince date the Julian day part is 0; for example, a password
                    // "abc" of user 7 is checked as "ABC7" followed by that day number.
                    var userSince = (_user as User)?.UserSince;
                    return CryptographyHelper.VerifyMd5Hash(
                        password.ToUpper() + _user.Id + (userSince.HasValue ? JulianDateConverter.ToJulian(userSince.Value) : 0),
                        data.D2);
                default:
                    // Any password type in D1 other than these two fails.
                    return false;
            }
        }

        public bool ChangePassword(IUnitOfWork uow, string oldPassword, string newPassword)
        {
            if (!AuthenticateUser(uow, oldPassword))
            {
                // A wrong old password leaves the stored data unchanged.
                return false;
            }
            ChangePassword(uow, newPassword);
            return true;
        }

        public void ChangePassword(IUnitOfWork uow, string password)
        {
            var data = _userDataRepository.GetByUserId(uow, _user.Id);
            if (data == null)
            {
                // With no row yet, a new row is inserted instead of an existing one being updated.
                CreatePassword(uow, password);
                return;
            }
            SetPassword(data, password);
            _userDataRepository.Update(uow, data);
        }

        public void DeletePassword(IUnitOfWork uow)
        {
            var data = _userDataRepository.GetByUserId(uow, _user.Id);
            if (data != null)
            {
                // When the user has no row, there is nothing to delete and the call does nothing.
                _userDataRepository.Delete(uow, data);
            }
        }

        private static void SetPassword(ISAPIUserData data, string password)
        {
            // A new salt is drawn on each call, so setting the same password twice stores
            // different hashes.
            var salt = RandomNumberGenerator.GetBytes(CryptographyHelper.MD5_Hash_Size);
            data.D1 = (int)PasswordType.Sha2;
            data.D2 = CryptographyHelper.GetSaltedSHA256(password ?? string.Empty, salt);
            data.D3 = salt;
        }
    }
}
