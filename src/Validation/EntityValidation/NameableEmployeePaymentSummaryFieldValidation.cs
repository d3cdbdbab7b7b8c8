/*
 * Declares an internal class with no members, which supplies no rules.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	internal class NameableEmployeePaymentSummaryFieldValidation
	{
	}
}
