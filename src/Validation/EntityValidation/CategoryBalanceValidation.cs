/*
 * Rule callbacks for category balance entities. Two pass the account and category id existence
 * checks to EntityValidation.EntityIdExistsValidate with the matching entity type. The third loads
 * the account to check its type.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Core.Validation.Attributes;
using VALNEVIK.Huxley.Services.Validation.EntityValidation.Attributes;
using VALNEVIK.Huxley.Utilities.Constants;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CategoryBalanceValidation
    {
        public static bool AccountIdExists(object entity, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIAccount>(entity, args);
        }

        public static bool CheckAccountType(object entity, BusinessRuleArgs args)
        {
            ICategoryBalance categoryBalanceEntity = (ICategoryBalance)entity;
            // Loads the account by AccountId through the account service. A missing account fails
            // with the same code as a wrong type.
            IAccount accountEntity = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, categoryBalanceEntity.AccountId);

            // Eight account types are allowed. The list is rebuilt on every call and is used only
            // for Contains.
            List<AccountType> types = new List<AccountType>()
            {
                AccountType.Liability,
                AccountType.Revenue,
                AccountType.Cost,
                AccountType.Bank,
                AccountType.CreditCard,
                AccountType.Expense,
                AccountType.Income,
                AccountType.Asset
            };

            if (accountEntity == null ||
                !types.Contains(accountEntity.AccountType))
            {
                args.Result.Code = ValidationCodes.CategoryBalanceAccountTypeInvalid;
                return false;
            }

            return true;
        }

        public static bool CategoryIdExists(object entity, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPICategory>(entity, args);
        }
    }
}
