/*
 * Holds business-rule callbacks for account registers. Each takes the entity as an object plus
 * BusinessRuleArgs, returns false and sets args.Result.Code when it fails, and returns true
 * otherwise. AccountIdExists checks that the referenced account is present. The four adjustment
 * rules pair a cutoff (the conversion date or the last rollover date) with a selector for either
 * Register or Register13Period, then hand off to two private helpers. Both helpers use
 * HasExistingAdjustmentChanged, which loads the stored copy of an existing register so that an
 * unchanged adjustment skips the date check.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using System;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class AccountRegisterValidation
	{
		public static bool AccountIdExists(object entity, BusinessRuleArgs args)
		{
			// The entity must implement IAccountRegister and DataSession must be an IUnitOfWork,
			// because the hard casts throw InvalidCastException otherwise.
			if (!EntityValidation.EntityIdExists<Services.API.Entities.ISAPIAccount>(args.CompanyFile, (IUnitOfWork)args.DataSession, ((IAccountRegister)entity).AccountId))
			{
				args.Result.Code = ValidationCodes.AccountRegisterAccountIdDoesNotExist;
				return false;
			}
			return true;
		}

		public static bool AdjustmentAfterConversionMonth(object entity, BusinessRuleArgs args)
		{
			// The lambda picks which decimal register's Adjustment is examined; the 13-period
			// variants pass Register13Period instead of Register.
			return ValidateAdjustmentAfterConversionMonth(entity, args, ValidationCodes.AdjustmentAfterConversionMonth, (Services.API.Entities.ISAPIAccountRegister reg) => (Services.API.ValueObjects.ISAPIDecimalRegister)reg.Register);
		}

		public static bool Adjustment13PeriodAfterConversionMonth(object entity, BusinessRuleArgs args)
		{
			return ValidateAdjustmentAfterConversionMonth(entity, args, ValidationCodes.Adjustment13PeriodAfterConversionMonth, (Services.API.Entities.ISAPIAccountRegister reg) => (Services.API.ValueObjects.ISAPIDecimalRegister)reg.Register13Period);
		}

		public static bool AdjustmentAfterRolloverDate(object entity, BusinessRuleArgs args)
		{
			return ValidateAdjustmentAfterRolloverDate(entity, args, ValidationCodes.AdjustmentAfterRolloverDate, (Services.API.Entities.ISAPIAccountRegister reg) => (Services.API.ValueObjects.ISAPIDecimalRegister)reg.Register);
		}

		public static bool Adjustment13PeriodAfterRolloverDate(object entity, BusinessRuleArgs args)
		{
			return ValidateAdjustmentAfterRolloverDate(entity, args, ValidationCodes.Adjustment13PeriodAfterRolloverDate, (Services.API.Entities.ISAPIAccountRegister reg) => (Services.API.ValueObjects.ISAPIDecimalRegister)reg.Register13Period);
		}

		/// <summary>
		/// The date check runs only when a new register carries a non-zero adjustment, or when an
		/// existing register's adjustment differs from its stored value; every other case passes.
		/// </summary>
		private static bool ValidateAdjustmentAfterConversionMonth(
			object entity, BusinessRuleArgs args, ValidationCodes validationCode,
			Func<Services.API.Entities.ISAPIAccountRegister, Services.API.ValueObjects.ISAPIDecimalRegister> getDecimalRegister)
		{
			var register = (Services.API.Entities.ISAPIAccountRegister)entity;

			if (register.IsNew && getDecimalRegister(register).Adjustment.Value == 0)
			{
				return true;
			}

			// The stored register is looked up only for existing registers, so new ones never
			// cause a read and never reach the not-found exception.
			if (!register.IsNew && !HasExistingAdjustmentChanged(args, register, getDecimalRegister))
			{
				return true;
			}

			// The register's Year and Month become a single month-end date, so the comparison
			// works on whole periods rather than on the day an entry was made.
			var registerDate = DateUtility.GetMonthEndDay(register.Year, register.Month);
			var convertGLDate = args.Context.AccountingProperties.ConvertDate;

			// Only a date strictly later than ConvertDate fails; a month-end equal to ConvertDate
			// returns 0 from CompareTo and passes.
			if (registerDate.CompareTo(convertGLDate) > 0)
			{
				args.Result.Code = validationCode;
				return false;
			}
			return true;
		}

		private static bool ValidateAdjustmentAfterRolloverDate(
			object entity, BusinessRuleArgs args, ValidationCodes validationCode,
			Func<Services.API.Entities.ISAPIAccountRegister, Services.API.ValueObjects.ISAPIDecimalRegister> getDecimalRegister)
		{
			// With no rollover recorded there is no cutoff, so the rule passes before the entity
			// is even cast.
			if (!args.Context.AccountingProperties.LastRolloverDate.HasValue)
			{
				return true;
			}

			var register = (Services.API.Entities.ISAPIAccountRegister)entity;

			if (register.IsNew && getDecimalRegister(register).Adjustment.Value == 0)
			{
				return true;
			}

			if (!register.IsNew && !HasExistingAdjustmentChanged(args, register, getDecimalRegister))
			{
				return true;
			}

			var registerDate = DateUtility.GetMonthEndDay(register.Year, register.Month);

			// Reading .Value cannot throw here because HasValue was checked at the top of the
			// method.
			var lastRolloverDate = args.Context.AccountingProperties.LastRolloverDate.Value;

			if (registerDate.CompareTo(lastRolloverDate) > 0)
			{
				args.Result.Code = validationCode;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fetches the persisted register by Id through the account register service on the company
		/// file's Application, then compares the selected Adjustment values, for example stored 100
		/// against incoming 100 gives false and the rule passes, while 100 against 120 gives true
		/// and the date check runs.
		/// </summary>
		private static bool HasExistingAdjustmentChanged(BusinessRuleArgs args, Services.API.Entities.ISAPIAccountRegister register,
			Func<Services.API.Entities.ISAPIAccountRegister, Services.API.ValueObjects.ISAPIDecimalRegister> getDecimalRegister)
		{
			var companyFile = (Services.API.Core.ISAPICompanyFile)args.CompanyFile;
			var existingRegister = (Services.API.Entities.ISAPIAccountRegister)companyFile.Application
				.CreateService<Services.API.EntityServices.ISAPIAccountRegisterService>(companyFile)
				.GetItemById(register.Id);

			// A missing stored copy for a non-new register is treated as a data error and thrown,
			// not reported as a validation failure.
			if (existingRegister == null)
			{
				throw new HuxleyDataException(ExceptionCodes.EntityNotFound, "Existing register not found");
			}
			return (getDecimalRegister(existingRegister).Adjustment.Value != getDecimalRegister(register).Adjustment.Value);
		}
	}
}
