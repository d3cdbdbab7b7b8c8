/*
 * Provides the rule callback for the last reporting date range of NZ GST return options, in the
 * BusinessRuleArgs shape, returning true.
 */
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class NZGSTReturnOptionsValidation
	{
		public static bool ValidateLastReportingDateRange(object businessObject, BusinessRuleArgs args)
		{
			return true;
		}
	}
}
