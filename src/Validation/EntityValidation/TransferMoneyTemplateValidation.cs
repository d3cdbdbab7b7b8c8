/*
 * Two business rules for a transfer-money template. One requires a category when the company
 * preferences both track categories and set the requirement to YesOn. The other rejects a template
 * whose to and from account ids are equal.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class TransferMoneyTemplateValidation
    {
        public static bool ValidateCategoryRequired( object businessObject, BusinessRuleArgs args )
        {
            var template = (ITransferMoneyEventTemplate)businessObject;
            IIntCompanyPreferences intPreferences = args.Context.Preferences as IIntCompanyPreferences;
            // When category tracking is off, or the requirement has any other setting, the
            // template passes whatever its CategoryId holds.
            if ( intPreferences.TrackCategories && ( intPreferences.RequireCategory == PreferencesUseCategoryTrackingAction.YesOn ) )
            {
                if ( !template.CategoryId.HasValue )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransactionTemplate_MissingCategory;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateTransferToSameAccount( object businessObject, BusinessRuleArgs args )
        {
            var template = (ITransferMoneyEventTemplate)businessObject;
            // Any equal pair of ids fails; for example, 7 and 7 gets the same-account code, while
            // differing ids pass.
            if ( template.ToAccountId == template.FromAccountId )
            {
                args.Result.Code = ValidationCodes.ENTITY_TransactionTemplate_TransferToSameAccount;
                return false;
            }
            return true;
        }
    }
}
