/*
 * Validation rules for currencies: a code must not belong to another stored currency, and both
 * exchange rates must lie strictly between zero and one million. A rule returns true to pass; on
 * failure it writes a code to args.Result and returns false.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Enums;
	using VALNEVIK.Huxley.API.Services.Entities;
	using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
	using VALNEVIK.Huxley.BusinessLayer.Core;
	using VALNEVIK.Huxley.API.Repositories;
	using VALNEVIK.Huxley.ValidationFramework;
	using Huxley.API.Core;
	using Huxley.Services.API.Core;
	using Huxley.Services.API.Entities;
	
	public static class CurrencyValidation
	{
		/// <summary>
		/// Reaches the currency repository through the ISAPICompanyFile form of the company file
		/// and casts it to ICurrencyRepository for code lookups; both casts throw if the runtime
		/// types differ.
		/// </summary>
		private static ICurrencyRepository GetRepository(ICompanyFile companyFileArg)
		{
			ISAPICompanyFile companyFile = (ISAPICompanyFile) companyFileArg;

			return (ICurrencyRepository) companyFile.RepositoryFactory.GetRepository<ISAPICurrency>();
		}

		/// <summary>
		/// Validates the code is unique.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="args">The args.</param>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidateCodeIsUnique(Object entity, BusinessRuleArgs args)
		{
			ICurrency typedEntity = (ICurrency) entity;

			ISAPICurrency currency = GetRepository(args.CompanyFile)
				.GetCurrencyByCode((IUnitOfWork) args.DataSession, typedEntity.Code);

			// A match with the same Id is the currency itself being saved again. For example,
			// saving Id 5 passes when the code is found on Id 5 and fails when it is found on Id
			// 7.
			if (currency != null && currency.Id != typedEntity.Id)
			{
				args.Result.Code = ValidationCodes.CurrencyDuplicateCode;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validations the exchange rate valid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="args">The args.</param>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean ValidationExchangeRateValid(Object entity, BusinessRuleArgs args)
		{
			ICurrency typedEntity = entity as ICurrency;

			// Both bounds are exclusive, so a rate of 0 or exactly 1000000 fails and 999999.99
			// passes. Either rate out of range fails the whole rule.
			if (typedEntity.ManualExchangeRate > Decimal.Zero 
				&& typedEntity.ManualExchangeRate < new Decimal(1000000)
				&& typedEntity.RetrievedExchangeRate > Decimal.Zero
				&& typedEntity.RetrievedExchangeRate < new Decimal(1000000))
			{
				return true;
			}
			else
			{
				args.Result.Code = ValidationCodes.CurrencyInvalidExchangeRate;

				return false;
			}
		}

		public static bool ValidationBankAccountForCustomerReceiptsMustBeBankOrCreditCardAccount(object entity, BusinessRuleArgs args)
		{
			args.CompanyFile.Application.CreateService<ICurrencyService>(args.CompanyFile);

			return true;
		}
	}
}
