/*
 * Checks the optional start and end dates of a pay-template line with both financial and hourly
 * parts. An end without a start fails with PaymentSummaryLineStartDateExists. An end on an earlier
 * day than the start fails with PaymentSummaryLineEndDateValueInvalid.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateFinancialAndHourlyLineValidation
    {
        public static bool ValidateStartAndEndDate(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes codeSpecifyStartDate = ValidationCodes.PaymentSummaryLineStartDateExists;
            const ValidationCodes codeStartOrEndOnOrAfter = ValidationCodes.PaymentSummaryLineEndDateValueInvalid;

            IEmployeePaymentTemplateFinancialAndHourlyLine tempValue = (IEmployeePaymentTemplateFinancialAndHourlyLine) businessObject;

            if (tempValue.StartDate == null && tempValue.EndDate != null)
            {
                args.Result.Code = codeSpecifyStartDate;
                return false;
            }

            if (tempValue.StartDate != null && tempValue.EndDate != null)
            {
                // Only the Date parts are compared, so the time of day never causes a failure, and
                // ending on the same day as the start passes.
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
