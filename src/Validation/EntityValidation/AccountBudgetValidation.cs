using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Static class that holds validation logic for AccountBudget
    /// </summary>
    public static class AccountBudgetValidation
    {
        /// <summary>
        /// Validation rule to ensure that the account being used exists.
        /// </summary>
        /// <param name="entity">The entity being used.</param>
        /// <param name="args">Validation context service for performing actions.</param>
        /// <returns>Returns whether the validation was valid or not.</returns>
        public static bool AccountIdExists(object entity, BusinessRuleArgs args)
        {
            // This delegates to the shared id-existence check for the account type.
            return EntityValidation.EntityIdExistsValidate<ISAPIAccount>(entity, args);
        }

    }
}
