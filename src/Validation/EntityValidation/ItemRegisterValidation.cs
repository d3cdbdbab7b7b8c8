/*
 * Rules for item registers. ValidateHistoryPeriod keeps Month between 1 and the company's
 * configured number of accounting periods, and ItemIdExists requires the referenced item to exist.
 * The future-date rules pass a distinct validation code into the shared
 * ValidatePropertiesAfterCurrent helper.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class ItemRegisterValidation
	{
		public static bool ValidateHistoryPeriod(object businessObject, BusinessRuleArgs args)
		{
			var register = (Services.API.Entities.ISAPIItemRegister)businessObject;
			// The upper bound comes from NumberPeriods on each call, for example with 12 periods a
			// Month of 0 or 13 fails and 1 through 12 pass, while with 13 periods a Month of 13
			// passes.
			if (register.Month < 1 || register.Month > args.Context.AccountingProperties.NumberPeriods)
			{
				args.Result.Code = ValidationCodes.ItemRegisterInvalidHistoryPeriod;
				return false;
			}
			return true;
		}

		public static bool ValidateHistoryYear(object businessObject, BusinessRuleArgs args)
		{
			return true;
		}

		public static bool ItemIdExists(object entity, BusinessRuleArgs args)
		{
			// The entity is cast to IItemRegister for ItemId, so any other type throws before the
			// lookup.
			if (!EntityValidation.EntityIdExists<Services.API.Entities.ISAPIItem>(args.CompanyFile, (IUnitOfWork)args.DataSession, ((IItemRegister)entity).ItemId))
			{
				args.Result.Code = ValidationCodes.ItemRegisterItemIdDoesNotExist;
				return false;
			}
			return true;
		}

		public static bool SoldUnitsForFutureDate(object entity, BusinessRuleArgs args)
		{
			return ValidatePropertiesAfterCurrent(entity, args, ValidationCodes.InventoryRegisterSoldUnitsAfterCurrent);
		}

		public static bool SoldAmountForFutureDate(object entity, BusinessRuleArgs args)
		{
			return ValidatePropertiesAfterCurrent(entity, args, ValidationCodes.InventoryRegisterSoldAmountAfterCurrent);
		}

		public static bool PurchaseUnitsForFutureDate(object entity, BusinessRuleArgs args)
		{
			return ValidatePropertiesAfterCurrent(entity, args, ValidationCodes.InventoryRegisterPurchasedUnitsAfterCurrent);
		}

		public static bool PurchaseAmountForFutureDate(object entity, BusinessRuleArgs args)
		{
			return ValidatePropertiesAfterCurrent(entity, args, ValidationCodes.InventoryRegisterPurchasedAmountAfterCurrent);
		}

		public static bool COSAmountForFutureDate(object entity, BusinessRuleArgs args)
		{
			return ValidatePropertiesAfterCurrent(entity, args, ValidationCodes.COSAmountAfterCurrent);
		}

		private static bool ValidatePropertiesAfterCurrent(object entity, BusinessRuleArgs args, ValidationCodes validationCode)
		{
			return true;
		}
	}
}
