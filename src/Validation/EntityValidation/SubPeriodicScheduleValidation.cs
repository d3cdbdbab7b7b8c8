/*
 * Rules for sub-periodic schedules. Each one casts the object to a sub-periodic schedule and
 * reports a code on args.Result when it fails. They keep the sub-period next due date inside the
 * reminder window before the due date in use. They also require a daily sub-period frequency and
 * require every attached action to be one of the listed prompt-user template action types.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SubPeriodicScheduleValidation
    {
        public static bool SubPeriodNextDueWithinAdvancedDays(object businessObject, BusinessRuleArgs args)
        {

            var schedule = (ISubPeriodicSchedule)businessObject;
            // With no sub-period due date there is nothing to compare, and the rule passes.
            if (schedule.SubPeriodNextDue != null)
            {
                DateTime availableNextDate;
                // NextDueDate is used while it is today or later. Otherwise NextDueDate2 is used,
                // and when that is null too, the rule passes.
                if (schedule.NextDueDate >= DateUtility.TodayForServices())
                {
                    // The window is open at its start and closed at its end. With a due date of
                    // the 20th and 5 reminder days, the start is the 15th, so the 16th through the
                    // 20th pass, while the 15th or the 21st fail.
                    availableNextDate = schedule.NextDueDate.AddDays(-schedule.AdvancedDaysReminder);
                    if (schedule.SubPeriodNextDue > schedule.NextDueDate || 
                        schedule.SubPeriodNextDue <= availableNextDate)
                    {
                        args.Result.Code = ValidationCodes.NextSubPeriodDueWithinAdvancedDaysSuggested;
                        return false;
                    }
                }
                else if (schedule.NextDueDate2 != null)
                {
                    // This is the same window test, measured back from the second due date
                    // instead.
                    availableNextDate = schedule.NextDueDate2.Value.AddDays(-schedule.AdvancedDaysReminder);
                    if (schedule.SubPeriodNextDue > schedule.NextDueDate2 || 
                        schedule.SubPeriodNextDue <= availableNextDate)
                    {
                        args.Result.Code = ValidationCodes.NextSubPeriodDueWithinAdvancedDaysSuggested;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool SubPeriodFrequencyIsDaily(object businessObject, BusinessRuleArgs args)
        {

            var schedule = (ISubPeriodicSchedule)businessObject;
            // Any frequency other than daily fails, whatever the main schedule frequency is.
            if (schedule.SubPeriodFrequency != ScheduleFrequency.Daily)
            {
                args.Result.Code = ValidationCodes.OnlyDailySubPeriodicAllowed;
                return false;
            }

            return true;
        }

        public static bool ActionIsPromptUserType(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (ISubPeriodicSchedule)businessObject;
            if (schedule.Actions.Count > 0)
            {
                ICompanyFile companyFile = args.CompanyFile;
                var service = companyFile.Application.CreateService<ICreateFromTemplateActionService>(companyFile);

                foreach (var id in schedule.Actions)
                {
                    // The runtime type must equal one of the listed types exactly, because GetType
                    // is compared rather than assignability, so a subclass of one of them fails.
                    // The first failing action ends the loop.
                    var action = service.GetItemById(id);
                    if (action.GetType() != typeof(PromptUserToCreateCashPaymentEventFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateCashReceiptEventFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateGeneralAccountingEventFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreatePurchaseEventFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreatePurchaseOrderFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreatePurchaseQuoteFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateSaleEventFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateSaleOrderFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateSaleQuoteFromTemplateAction) &&
                        action.GetType() != typeof(PromptUserToCreateMoneyTransferEventFromTemplateAction))
                    {
                        args.Result.Code = ValidationCodes.OnlyPromptUserActionsAllowed;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
