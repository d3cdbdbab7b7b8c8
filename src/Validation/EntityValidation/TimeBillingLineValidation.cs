/*
 * Checks that a time billing line names an activity that exists. A missing ActivityId and an id
 * with no activity behind it fail with separate codes.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TimeBillingLineValidation
{
	public static bool ValidateActivityId(object businessObject, BusinessRuleArgs args)
	{
		ITimeBillingLine timeBillingLine = (ITimeBillingLine)businessObject;
		if (timeBillingLine.ActivityId.HasValue)
		{
			// Existence is asked of the activity service through the rule context.
			if (!args.Context.ItemExists<ISAPIActivityService, VALNEVIK.Huxley.API.Entities.TimeBilling.IActivity>(args.DataSession, timeBillingLine.ActivityId.Value))
			{
				args.Result.Code = ValidationCodes.InvalidActivityOnTimeBillingLines;
				return false;
			}
		}
		else
		{
			args.Result.Code = ValidationCodes.MissingActivityOnTimeBillingLines;
			return false;
		}
		return true;
	}
}
