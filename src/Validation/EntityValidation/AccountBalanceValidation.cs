/*
 * Supplies one business rule for account balance entities: AccountIdExists hands the entity and
 * rule arguments to EntityValidation.EntityIdExistsValidate typed on ISAPIAccount and returns its
 * answer unchanged.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using AccountType = VALNEVIK.Huxley.API.Entities.AccountType;
using CurrencyType = VALNEVIK.Huxley.API.Enums.CurrencyType;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class AccountBalanceValidation
    {
        public static bool AccountIdExists(object entity, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIAccount>(entity, args);
        }
    }
}
