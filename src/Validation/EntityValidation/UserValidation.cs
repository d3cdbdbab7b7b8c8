/*
 * Two user rules that look a user up through IUserService. One rejects a user name already held by
 * a user with a different Id, and the other rejects any change to a stored user's name. Objects
 * that are not an IUser pass both rules unchecked.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class UserValidation
    {
        public static bool ValidationUserNameExists(object businessObject, BusinessRuleArgs e)
        {
            bool toReturn = true;
            IUser user = businessObject as IUser;
            if (user != null)
            {
                var userService = e.CompanyFile.Application.CreateService<IUserService>(e.CompanyFile);
                // Finding this name under the same Id means the user is re-saving its own name,
                // which passes; a match with any other Id fails.
                var existingUser = userService.GetUser(user.UserName);
                if (existingUser != null)
                {
                    if (existingUser.Id != user.Id)
                    {
                        e.Result.Code = ValidationCodes.UserNameExists;
                        return false;
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Looks up the stored user by the incoming Id, and fails when its stored name differs from
        /// the incoming one. A user not yet saved finds none and passes.
        /// </summary>
        public static bool ValidationUserNameEdit(object businessObject, BusinessRuleArgs e)
        {
            bool toReturn = true;
            IUser user = businessObject as IUser;
            if (user != null)
            {
                var userService = e.CompanyFile.Application.CreateService<IUserService>(e.CompanyFile);
                var existingUser = userService.GetItemById(user.Id);
                if (existingUser != null)
                {
                    // The string comparison is ordinal and case-sensitive, so even renaming
                    // "admin" to "Admin" fails.
                    if (existingUser.UserName != user.UserName)
                    {
                        e.Result.Code = ValidationCodes.UserNameCantBeChanged;
                        return false;
                    }
                }
            }

            return toReturn;
        }
    }
}
