/*
 * Business rules for pay runs, each returning true to pass or setting args.Result.Code and
 * returning false. Most compare the run's dates with limits taken from the validation context: pay
 * period order, start of financial year, lock date, conversion date, and the payroll year from
 * payroll settings. Date checks use .Date.CompareTo(...) < 0, so time of day is ignored and a date
 * equal to the limit passes. The remaining rules check the employee card type and that timesheet
 * selections are not repeated.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.States;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PayRunValidation
    {
        public static bool ValidatePayPeriodEndAfterStart(object businessObject, BusinessRuleArgs args)
        {
            var payRun = (IPayRun)businessObject;

            // An end equal to the start is allowed; only an end day strictly earlier than the
            // start day fails.
            if (payRun.PayPeriodEnd.Date.CompareTo(payRun.PayPeriodStart.Date) < 0)
            {
                args.Result.Code = ValidationCodes.PayPeriodStartAfterEnd;
                return false;
            }

            return true;
        }

        public static bool ValidatePaymentDateBeforeFinancialYear(object businessObject, BusinessRuleArgs args)
        {
            var payRun = (IPayRun)businessObject;
            var start = args.Context.AccountingProperties.StartOfFinancialYear;
            if (payRun.PaymentDate.Date.CompareTo(start.Date) < 0)
            {
                // The error code is set by PreviousFinancialYearValidation from args, not here.
                PreviousFinancialYearValidation.SetPreviousFinancialYearErrorCodeBaseOnEntitlement(args);
                return false;
            }

            return true;
        }

        public static bool ValidateEmployeeExists(object businessObject, BusinessRuleArgs args)
        {
            var cf = (ISAPICompanyFile)args.CompanyFile;
            var payRun = (IPayRun)businessObject;

            // A run with no employee id passes this rule unchecked.
            if (payRun.EmployeeId.HasValue)
            {
                //if repository do not have an entry with the id, then it is not valid
                if (!((ICardRepository)cf.RepositoryFactory.GetRepository<ISAPICard>())
                    .CardIsType(args.DataSession as IUnitOfWork, payRun.EmployeeId.Value, CardType.Employee))
                {
                    args.Result.Code = ValidationCodes.PayrollInvalidEmployeesForPayrun;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidatePaymentDateInLockPeriod(object businessObject, BusinessRuleArgs args)
        {
            var payRun = (IPayRun)businessObject;
            var lockPeriodDate = GetLockPeriodDate(args.Context);

            // With lock periods off, the lock date is null and the check is skipped. A payment
            // dated on the lock date itself passes.
            if (lockPeriodDate != null)
            {
                if (payRun.PaymentDate.Date.CompareTo(((DateTime)lockPeriodDate).Date) < 0)
                {
                    args.Result.Code = ValidationCodes.PayrollLockPeriodEffectOnPayrollDate;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidatePaymentDateBeforeConversionMonth(object businessObject, BusinessRuleArgs args)
        {
            var payRun = (IPayRun)businessObject;
            var convertDate = args.Context.AccountingProperties.ConvertDate;

            if (payRun.PaymentDate.Date.CompareTo(convertDate.Date) < 0)
            {
                args.Result.Code = ValidationCodes.PayrollPayrunDateBeforeConversionDate;
                return false;
            }
            return true;
        }

        public static bool ValidateCurrentPayrollYear(object businessObject, BusinessRuleArgs args)
        {
            var payRun = (IPayRun)businessObject;
            // The limit comes from payroll settings read in args.DataSession, using the current
            // year's PayrollPreviousYearStartDate. The service is cast to
            // ISAPIPayrollSettingsService to reach GetPayrollSettings with the session.
            var startDate = (args.CompanyFile
                .Application.CreateService<IPayrollSettingsService>(args.CompanyFile) as ISAPIPayrollSettingsService)
                .GetPayrollSettings(args.DataSession)
                .CurrentYear
                .PayrollPreviousYearStartDate();

            DateTime endOfFinancialYear = DateUtility.GetCurrentClientEndOfFinancialYearDayAU();

            // if paydate is earlier than current payroll year shows error

            if (payRun.PaymentDate.Date.CompareTo(startDate.Date) < 0)
            {
                args.Result.Code = ValidationCodes.PayrollPaydateSelectionMustBeFortheCurrentYear;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the preferences' LockDate only when LockPeriods is on, so callers treat null as
        /// no lock.
        /// </summary>
        private static DateTime? GetLockPeriodDate(IValidationContext context)
        {
            DateTime? date = null;
            var preferences = context.Preferences;
            if (preferences.LockPeriods)
            {
                date = preferences.LockDate;
            }

            return date;
        }

        public static bool TimeSheetLinesHaveUniqueEmployeeAndDateStart(object businessObject, BusinessRuleArgs args)
        {
            // Selections are keyed by an anonymous type of EmployeeId and DateStart. Anonymous
            // types compare by value, so two selections with the same employee and start date fall
            // into one group.
            if (!CompareTimesheetLineCount<IPayRunTimesheetSelection>((IPayRun)businessObject, l => new { l.EmployeeId, l.DateStart }))
            {
                args.Result.Code = ValidationCodes.PayRunTimesheetSelectionNotUnique;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the lines of type T and the groups they form under the key; any difference means
        /// some key repeats. Example: three selections where two share a key give 3 lines and 2
        /// groups, so the result is false. Lines of other types are ignored, and a run with no T
        /// lines gives 0 and 0, which passes.
        /// </summary>
        private static bool CompareTimesheetLineCount<T>(IPayRun payrun, Func<T, object> payrunTimesheetGrouping)
        {
            int linesCount = payrun.Lines.OfType<T>().Count();
            int distinctLinesCount = payrun.Lines.OfType<T>().GroupBy(payrunTimesheetGrouping).Count();
            if (linesCount != distinctLinesCount)
            {
                return false;
            }
            return true;
        }
    }
}
