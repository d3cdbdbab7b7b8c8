using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class JournalTransactionValidation
	{
		/// <summary>
		/// Determines whether the journal transaction is in balance.
		/// </summary>
		/// <param name="businessObject">The business entity.</param>
		/// <param name="args">The business rule argument.</param>
		public static bool ValidateTransactionBalance(object businessObject, BusinessRuleArgs args)
		{
			var entity = businessObject as IJournalTransaction;
			if (entity != null)
			{
				// Uses the balance stored on the transaction, exact to the last decimal, with no
				// rounding. It reports the same code as the event balance rule.
				var balance = entity.Balance.Value;
				if (balance != 0.0M)
				{
					args.Result.Code = ValidationCodes.BusinessEventLinesHaveRoundingError;
					return false;
				}
			}

			return true;
		}
	}
}
