using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Static rule methods with the (object, BusinessRuleArgs) signature. Each one sets
    /// args.Result.Code only on failure and returns false, and returns true otherwise.
    /// </summary>
    public static class ActivitySlipValidation
    {

        /// <summary>
        /// Fails validation if the employee has not been entered.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool CardIdRequired(object businessObject, BusinessRuleArgs args)
        {
            // This is a hard cast, so an object that is not an IActivitySlip throws here and is
            // not reported as a validation failure.
            var activitySlip = (IActivitySlip)businessObject;

            if (activitySlip.ProviderCardId.IsNew())
            {
                args.Result.Code = ValidationCodes.ActivitySlipProviderRequired;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Fails validation if the customer has not been entered and the activity is chargeable.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool CustomerNameRequired(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip) businessObject;
            if (!activitySlip.ActivityId.IsNew())
            {
                // This adds a lookup by id. The customer is only required when the slip's activity
                // is chargeable, so a slip whose activity cannot be found passes this rule.
                IActivity activity = args.Context.GetObjectById<ISAPIActivityService, IActivity>(args.DataSession, activitySlip.ActivityId);
                if (activity != null && activity.Chargeable)
                {
                    // CustomerId is only checked for presence here. Whether the card exists is
                    // left to CardIdExists.
                    if (!activitySlip.CustomerId.HasValue)
                    {
                        args.Result.Code = ValidationCodes.ActivitySlipCustomerRequired;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the activity has not been entered.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityNameRequired(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;
            // This only applies once a provider is set. A slip with no provider fails
            // CardIdRequired instead, so the same slip does not also report a missing activity.
            if (activitySlip != null && (!activitySlip.ProviderCardId.IsNew() && activitySlip.ActivityId.IsNew()))
            {
                args.Result.Code = ValidationCodes.ActivitySlipActivityRequired;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the unit value/hours has not been entered.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool UnitValue(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            // A zero unit count fails only when an activity is set. A slip with no activity is
            // left to ActivityNameRequired.
            if (!activitySlip.ActivityId.IsNew() && activitySlip.UnitCount == 0)
            {
                // Zero units with a non-zero hourly payroll category is reported as a category
                // problem, not as missing units. A category id of 0 is treated the same as no
                // category.
                if (activitySlip.HourlySalaryPayrollCategoryId.HasValue && activitySlip.HourlySalaryPayrollCategoryId.Value != 0)
                {
                    args.Result.Code = ValidationCodes.ActivitySlipHourlySalaryPayrollCategoryIdNotHourlyCategory;
                }
                else
                {
                    args.Result.Code = ValidationCodes.ActivitySlipNoUnitValue;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the hourly rate has not been entered.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool RateValue(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip) businessObject;
            // A zero rate is only an error for chargeable activities. Non-chargeable slips may
            // have a rate of 0.
            if (activitySlip != null && !activitySlip.ActivityId.IsNew() && activitySlip.Rate == 0)
            {
                IActivity activity = args.Context.GetObjectById<ISAPIActivityService, IActivity>(args.DataSession, activitySlip.ActivityId);
                if (activity !=null && activity.Chargeable)
                {
                    args.Result.Code = ValidationCodes.ActivitySlipNoRate;
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// Fails validation if the job does not exist.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool JobIdExists(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            // No job is allowed. Only a job id that has been supplied must refer to an existing
            // job.
            if (activitySlip.JobId.HasValue)
            {
                if (!args.Context.ItemExists<ISAPIJobService, IJob>(args.DataSession, activitySlip.JobId.Value))
                {
                    args.Result.Code = ValidationCodes.ERR_SERVER_JOB_ID_INVALID;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the card id does not exist.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool CardIdExists(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            // This checks CustomerId, not ProviderCardId, against the card service. An empty
            // customer passes.
            if (activitySlip.CustomerId.HasValue)
            {
                if (!args.Context.ItemExists<ISAPICardService, ICard>(args.DataSession, activitySlip.CustomerId.Value))
                {
                    args.Result.Code = ValidationCodes.ERR_CLIENT_CARD_ID_INVALID;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the activity id does not exist.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityIdExists(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            // The existence check runs only when an activity is set, so an unset activity never
            // costs a lookup.
            if (!activitySlip.ActivityId.IsNew() && !args.Context.ItemExists<ISAPIActivityService, IActivity>(args.DataSession, activitySlip.ActivityId))
            {
                args.Result.Code = ValidationCodes.ERR_SERVER_ACTIVITY_ID_INVALID;
                return false;
            }
            return true;
        }



        /// <summary>
        /// Fails validation if the activity details could not be changed since payroll has been processed for this activity.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityChangeAfterPayrollProcessed(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = businessObject as IActivitySlip;

            // The activity is looked up only once something has been paid to the employee. After
            // that, any slip on a non-hourly activity fails.
            if (activitySlip != null && activitySlip.PaidToEmployeeAmount > 0)
            {
                IActivity activity = args.Context.GetObjectById<ISAPIActivityService, IActivity>(args.DataSession, activitySlip.ActivityId);
                if (activity != null && activity.ActivityUnitType == ActivityUnit.NonHourly)
                {
                    args.Result.Code = ValidationCodes.ActivityDetailHasAlreadyBeenPaidOut;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the unit/hour details could not be changed since payroll has been processed for this activity.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool UnitChangeAfterPayrollProcessed(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = businessObject as IActivitySlip;
            // Any positive paid amount blocks the change. This rule does not compare old and new
            // values.
            if (activitySlip != null && activitySlip.PaidToEmployeeAmount > 0)
            {
                args.Result.Code = ValidationCodes.ActivitySlipHasAlreadyBeenPaidOut;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the payroll category details could not be changed in a timesheet line since payroll has been processed for this timesheet activity slip.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool PayrollCategoryAlreadyUsedOnPaycheque(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = businessObject as ISAPIActivitySlip;
            // Unlike the rules above, this uses != 0, so a negative paid amount also counts as
            // paid. New slips have no stored value to compare against.
            if (activitySlip != null && activitySlip.PaidToEmployeeAmount != 0 && !activitySlip.IsNew)
            {
                // This fails only when the tracked category differs from the value loaded.
                // Re-saving the same category passes.
                if (activitySlip.TrackHourlySalaryPayrollCategoryId.OldValue != (activitySlip.TrackHourlySalaryPayrollCategoryId.Value))
                {
                    args.Result.Code = ValidationCodes.ActivitySlipHourlyPayrollCategoryAlreadyUsedOnPaycheque;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the job details could not be changed since payroll has been processed for this activity.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool JobChangeAfterPayrollProcessed(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = businessObject as IActivitySlip;
            // Any positive paid amount fails. This rule does not look at whether the job actually
            // changed.
            if (activitySlip != null && activitySlip.PaidToEmployeeAmount > 0)
            {
                args.Result.Code = ValidationCodes.ActivitySlipJobHasAlreadyBeenPaidOut;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the hourly salary payroll category ID does not exist.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidateHourlyWagesPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            // A slip without an hourly payroll category passes. Only an id that has been supplied
            // must exist.
            if (activitySlip.HourlySalaryPayrollCategoryId.HasValue)
            {
                if (!args.Context.ItemExists<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(
                    args.DataSession, activitySlip.HourlySalaryPayrollCategoryId.Value))
                {
                    args.Result.Code = ValidationCodes.ActivitySlipHourlyPayrollCategoryIdDoesNotExist;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the hourly salary payroll category ID is not a hourly wages type.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidateWagesPayrollCategoryIsHourlyWages(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = (IActivitySlip)businessObject;

            if (activitySlip.HourlySalaryPayrollCategoryId.HasValue)
            {
                IWagesPayrollCategory payrollCategory =
                    args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession,
                        activitySlip.HourlySalaryPayrollCategoryId.Value);

                // A category that cannot be found passes here.
                // ValidateHourlyWagesPayrollCategoryExists reports that case.
                if (payrollCategory != null)
                {
                    // Any wage type other than Hourly fails, salary types included.
                    if (!(payrollCategory.WageType == WagePayrollCategoryType.Hourly))
                    {
                        args.Result.Code = ValidationCodes.ActivitySlipHourlyPayrollCategoryIdNotHourlyCategory;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the hourly salary payroll category ID is not linked to employee's payroll details.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidateWagesPayrollCategoryIsLinkedToEmployeePayrollDetails(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var activitySlip = (IActivitySlip)businessObject;

            if (activitySlip.HourlySalaryPayrollCategoryId.HasValue)
            {
                var payrollCategoryId = activitySlip.HourlySalaryPayrollCategoryId.Value;

                // The employee's details are checked only for a category that exists. A missing
                // category is reported by the existence rule and not twice.
                if (args.Context.ItemExists<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(uow, payrollCategoryId))
                {
                    // The result is memoized on the unit of work by company file, unit of work,
                    // category and employee. Repeated slips for the same pair in one session then
                    // load the payroll details only once.
                    var usedOnStandardPay = uow.Memoizer.GetOrAddResult(IsPayrollCategoryUsedOnStandardPay, companyFile, uow, payrollCategoryId, activitySlip.ProviderCardId);

                    if (!usedOnStandardPay)
                    {
                        args.Result.Code = ValidationCodes.ActivitySlipHourlyPayrollCategoryIdEmployeeDoesNotAccrueOn;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the employee's standard pay has an hourly wages line for the
        /// category. Employees with no payroll details return false.
        /// </summary>
        private static bool IsPayrollCategoryUsedOnStandardPay(ISAPICompanyFile companyFile, IUnitOfWork uow, int payrollCategoryId, int employeeId)
        {
            var employeePayrollDetails = companyFile.Application.CreateService<ISAPIEmployeePayrollDetailsService>(companyFile).GetEmployeePayrollDetailsByEmployee(uow, employeeId);

            if (employeePayrollDetails == null)
            {
                return false;
            }

            // Only hourly wages lines in StandardPay count. Other line types with the same
            // category id are ignored.
            return
                employeePayrollDetails.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>()
                                       .Any(l => l.HourlyWagesPayrollCategoryId == payrollCategoryId);
        }

        /// <summary>
        /// Fails validation if the provider/employee ID has been changed.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidateEmployeeNotChanged(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var activitySlip = businessObject as IActivitySlip;
            IRepository<ISAPIActivitySlip> repository = companyFile.RepositoryFactory.GetRepository<ISAPIActivitySlip>();
            // New slips have no stored version, so only existing slips are compared with the saved
            // ProviderCardId.
            if (activitySlip != null && !activitySlip.IsNew)
            {
                // This reads the stored row through the repository, so the comparison is against
                // persisted data and not the tracked in-memory value.
                ISAPIActivitySlip existingitem = repository.GetItemById(uow, activitySlip.Id);
                if (existingitem != null && existingitem.ProviderCardId != activitySlip.ProviderCardId)
                {
                    args.Result.Code = ValidationCodes.ActivitySlipEmployeeCantBeChanged;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails validation if the Activity unit type is not hourly.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidateActivityTypeIsHourlyForTimesheetActivitySlip(object businessObject, BusinessRuleArgs args)
        {
            var activitySlip = businessObject as IActivitySlip;

            if (activitySlip != null)
            {
                // Runs only when timesheets are switched on and set to track payroll, and the slip
                // has an hourly payroll category. Otherwise any activity unit type is allowed.
                if (activitySlip.HourlySalaryPayrollCategoryId.HasValue &&
                args.Context.Preferences.UseTimesheets
                && args.Context.Preferences.UseTimesheetsAction == PreferencesUseTimesheetsAction.TrackPayroll)
                {
                    IActivity activity = args.Context.GetObjectById<ISAPIActivityService, IActivity>(
                        args.DataSession, activitySlip.ActivityId);
                    // A missing activity passes here. ActivityIdExists reports that case.
                    if (activity != null && activity.ActivityUnitType != ActivityUnit.Hourly)
                    {
                        args.Result.Code = ValidationCodes.APIActivitySlipActivityTypeNotHourlyForTimesheetActivitySlip;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
