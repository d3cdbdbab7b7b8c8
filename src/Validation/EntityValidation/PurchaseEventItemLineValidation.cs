/*
 * Checks that a purchase item line's total agrees with its unit count, unit amount, discount and
 * tax, and passes the arithmetic to ItemBalanceHelper.IsAmountInBalance using either foreign or
 * local figures throughout.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class PurchaseEventItemLineValidation
	{
		/// <summary>
		/// Determines whether the item line total balances.
		/// </summary>
		/// <param name="businessObject">The business rule object.</param>
		/// <param name="args">The arguments.</param>
		public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
		{
			var line = (IPurchaseEventItemLine)businessObject;
			// Foreign figures are used only when both the foreign amount and the foreign unit
			// amount are present; otherwise the local amount and unit amount are read through
			// .Value.
			var isForeign = line.AmountForeign.HasValue && line.UnitAmountForeign.HasValue;
			var isAmountInBalance = ItemBalanceHelper.IsAmountInBalance(
				isForeign ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value,
				line.UnitCount,
				isForeign ? line.UnitAmountForeign.GetValueOrDefault() : line.UnitAmount.Value,
				line.PercentDiscount, isForeign ? line.UnitAmountInclusiveForeign : line.UnitAmountInclusive,
				line.TaxTransaction);
			if (isAmountInBalance)
				return true;

			args.Result.Code = ValidationCodes.TotalCalculationsDoNotBalanceForItem;
			return false;
		}
	}
}
