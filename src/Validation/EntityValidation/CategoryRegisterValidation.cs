/*
 * The same three rule callbacks as for category balances, applied to ICategoryRegister and
 * reporting CategoryRegisterAccountTypeInvalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Entities;
using VALNEVIK.Huxley.Core.Validation;
using VALNEVIK.Huxley.Core.Validation.Base;
using VALNEVIK.Huxley.Core.Validation.Rules;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core.Validation.Attributes;
using VALNEVIK.Huxley.Utilities.Constants;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CategoryRegisterValidation
    {
        public static bool AccountIdExists(object entity, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIAccount>(entity, args);
        }

        public static bool CheckAccountType(object entity, BusinessRuleArgs args)
        {
            ICategoryRegister categoryRegisterEntity = (ICategoryRegister)entity;
            // A null result, meaning no account was found for AccountId, fails with the account
            // type code below.
            IAccount accountEntity = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, categoryRegisterEntity.AccountId);

            // Holds the same eight types as the category balance check in a different order, which
            // does not matter because only Contains is used.
            List<AccountType> types = new List<AccountType>()
            {
                AccountType.Liability,
                AccountType.Revenue,
                AccountType.Cost,
                AccountType.Bank,
                AccountType.CreditCard,
                AccountType.Expense,
                AccountType.Asset,
                AccountType.Income
            };

            if (accountEntity == null ||
                !types.Contains(accountEntity.AccountType))
            {
                args.Result.Code = ValidationCodes.CategoryRegisterAccountTypeInvalid;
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
