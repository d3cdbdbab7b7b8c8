/*
 * Checks the optional start and end dates of a pay-event line that carries both financial and
 * hourly data, as a rule with the (businessObject, args) shape used across these files. On the
 * first failure it sets args.Result.Code and returns false.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentEventFinancialAndHourlyLineValidation
    {
        public static bool ValidateStartAndEndDate(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes codeSpecifyStartDate = ValidationCodes.PaydayLineStartDateExists;
            const ValidationCodes codeStartOrEndOnOrAfter = ValidationCodes.PaydayLineEndDateValueInvalid;

            IEmployeePaymentEventFinancialAndHourlyLine tempValue = (IEmployeePaymentEventFinancialAndHourlyLine) businessObject;

            // An end date without a start date fails with its own code, before any comparison is
            // tried.
            if (tempValue.StartDate == null && tempValue.EndDate != null)
            {
                args.Result.Code = codeSpecifyStartDate;
                return false;
            }

            if (tempValue.StartDate != null && tempValue.EndDate != null)
            {
                // Only calendar dates are compared, so a start of 5 March 14:00 with an end of 5
                // March 09:00 passes, and an end on 4 March fails.
                if (tempValue.EndDate.Value.Date < tempValue.StartDate.Value.Date)
                {
                    args.Result.Code = codeStartOrEndOnOrAfter;
                    return false;
                }
            }

            return true;
        }
    }
}
