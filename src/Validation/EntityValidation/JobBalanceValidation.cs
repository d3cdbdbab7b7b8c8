/*
 * Three rules for job balances. AccountIdExists and JobIdExists defer to
 * EntityValidation.EntityIdExistsValidate for the account and job types. CheckAccountType loads
 * the account and accepts only the Cost, Income, Bank, CreditCard and OtherCurrent types.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class JobBalanceValidation
	{
		public static bool AccountIdExists(object entity, BusinessRuleArgs args)
		{
			return EntityValidation.EntityIdExistsValidate<Services.API.Entities.ISAPIAccount>(entity, args);
		}

		public static bool CheckAccountType(object entity, BusinessRuleArgs args)
		{
			var jobBalanceValidation = (IJobBalance)entity;
			// The account is fetched through args.Context with the account service, so
			// CheckAccountType makes its own lookup separate from AccountIdExists.
			var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, jobBalanceValidation.AccountId);
			var accountTypes = new List<AccountType>
			{
				AccountType.Cost, AccountType.Income, AccountType.Bank, AccountType.CreditCard, AccountType.OtherCurrent
			};

			// A missing account also fails here with the type code; for example an Income account
			// passes, while a type outside the five listed fails.
			if (account == null || !accountTypes.Contains(account.AccountType))
			{
				args.Result.Code = ValidationCodes.JobBalanceAccountIdMustBeOfCorrectType;
				return false;
			}
			return true;
		}

		public static bool JobIdExists(object entity, BusinessRuleArgs args)
		{
			return EntityValidation.EntityIdExistsValidate<Services.API.Entities.ISAPIJob>(entity, args);
		}
	}
}
