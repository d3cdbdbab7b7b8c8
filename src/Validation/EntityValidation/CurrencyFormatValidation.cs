/*
 * Holds a currency-format rule that fails when the decimal symbol equals the digit-grouping
 * symbol. On failure it sets the matching code on args.Result and returns false; otherwise it
 * returns true.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	using System;

	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.ServiceModel.Validation;	
	using VALNEVIK.Huxley.ValidationFramework;
	
	public static class CurrencyFormatValidation
	{
		/// <summary>
		/// Decimals the and grouping symbols are same.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="args">The args.</param>
		[EntityValidationMethod(EntityValidationTypes.General)]
		public static Boolean DecimalAndGroupingSymbolsAreSame(Object entity, BusinessRuleArgs args)
		{
			ICurrencyFormat typedEntity = entity as ICurrencyFormat;

			if (typedEntity.DecimalSymbol == typedEntity.DigitGroupingSymbol)
			{
				args.Result.Code = ValidationCodes.CurrencyFormatDecimalDigitGroupingSame;
				return false;
			}

			return true;
		}
	}
}
