/*
 * Passes the existence check for the linked timesheet entry to the shared EntityIdExistsValidate
 * helper, typed on ISAPITimesheetEntry.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TimeSheetEntryTransactionLineValidation
{
	public static bool ValidateTimeSheetEntryExists(object businessObject, BusinessRuleArgs args)
	{
		return EntityValidation.EntityIdExistsValidate<ISAPITimesheetEntry>(businessObject, args);
	}
}
