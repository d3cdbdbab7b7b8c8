/*
 * Requires a payment summary field that is linked to at least one payroll category to carry either
 * a Description or a GeneratedDescription. Either one being non-empty is enough, and a field with
 * no related categories passes whatever its descriptions are.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class NameablePaymentSummaryFieldValidation
	{
		public static bool ValidateDescriptionExists(object businessObject, BusinessRuleArgs args)
		{
			var field = (INameablePaymentSummaryField)businessObject;
			if (field.RelatedPayrollCategories.Count > 0
				&& string.IsNullOrEmpty(field.Description)
				&& string.IsNullOrEmpty(field.GeneratedDescription))
			{
				args.Result.Code = ValidationCodes.NameablePaymentSummaryFieldDescriptionMustNotBeEmpty;
				return false;
			}

			return true;
		}
	}
}
