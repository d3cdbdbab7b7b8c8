/*
 * Three rules for job registers. AccountIdExists and JobIdExists defer to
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
	public static class JobRegisterValidation
	{
		public static bool AccountIdExists(object entity, BusinessRuleArgs args)
		{
			return EntityValidation.EntityIdExistsValidate<Services.API.Entities.ISAPIAccount>(entity, args);
		}

		public static bool CheckAccountType(object entity, BusinessRuleArgs args)
		{
			var jobRegisterValidation = (IJobRegister)entity;
			// The account is loaded through args.Context with the account service, a lookup
			// separate from the one AccountIdExists makes.
			var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, jobRegisterValidation.AccountId);
			var accountTypes = new List<AccountType>
			{
				AccountType.Cost, AccountType.Income, AccountType.Bank, AccountType.CreditCard, AccountType.OtherCurrent
			};

			// A null account fails with the type code as well, so a missing account is reported by
			// this rule too; a Bank account passes, while one of any unlisted type fails.
			if (account == null || !accountTypes.Contains(account.AccountType))
			{
				args.Result.Code = ValidationCodes.JobRegisterAccountIdMustBeOfCorrectType;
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
