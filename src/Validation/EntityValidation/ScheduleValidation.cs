/*
 * Business-rule callbacks for schedules. Each one casts the business object to an ISchedule and
 * sets a validation code on args.Result when it fails, returning false; otherwise it returns true.
 * One rule requires exactly one attached action. The other looks up every action id through a
 * template-action service created from the company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ScheduleValidation
    {
        public static bool ActionCountIsOne(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (ISchedule)businessObject;
            if (schedule.Actions.Count != 1)
            {
                args.Result.Code = ValidationCodes.CreateScheduleFromTemplateMustHaveExactlyOneAction;
                return false;
            }

            return true;
        }

        public static bool ActionIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var schedule = (ISchedule)businessObject;

            // An empty action list skips the service lookup and passes; the rule above reports
            // that case.
            if (schedule.Actions.Count > 0)
            {
                ICompanyFile companyFile = args.CompanyFile;
                var service = companyFile.Application.CreateService<ICreateFromTemplateActionService>(companyFile);
            
                foreach (var id in schedule.Actions)
                {
                    // The loop stops at the first id the service cannot find, so only one code is
                    // reported even when several ids are unknown.
                    if (service.GetItemById(id) == null)
                    {
                        args.Result.Code = ValidationCodes.CreateScheduleFromTemplateInvalidActionId;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
