/*
 * Registers one error rule for lines that apply a purchase return to a purchase event. It is
 * reported against Lines and uses a validator from the settle purchase return validation class,
 * with the message shown below.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	public class SettlePurchaseReturnToPurchaseEventLineRuleCollection : RuleCollection<ISettlePurchaseReturnToPurchaseEventLine>
	{
		private const string PROPERTY_LINES = "Lines";

		public SettlePurchaseReturnToPurchaseEventLineRuleCollection()
		{
			Add(new BusinessRule(SettlePurchaseReturnValidation.ValidationAmountCantBeGreaterThanPurchaseAmount, Severity.Error, PROPERTY_LINES, "Only 1 debit may be applied to a single purchase or purchase order"));
		}
	}
}
