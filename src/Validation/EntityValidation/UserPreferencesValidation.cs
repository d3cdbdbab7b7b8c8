/*
 * Holds one business rule: the user record referenced by a user preferences object must exist in
 * the company file.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class UserPreferencesValidation
    {

        public static bool ValidateUserExists( object businessObject, BusinessRuleArgs args )
        {
            IUserPreferences preferences = (IUserPreferences)businessObject;

            // The session is cast to a unit of work with as. A false from the existence check sets
            // the user-does-not-exist code, and true passes with no code set.
            if (EntityValidation.EntityIdExists<ISAPIUser>( args.CompanyFile, args.DataSession as IUnitOfWork, preferences.UserRecordId, null ))
            {
                return true;
            }

            else
            {
                args.Result.Code = ValidationCodes.ENTITY_UserDoesNotExist;
                return false;
            }
        }

    }
}
