/*
 * Checks the start and end dates of a pay-template hourly line: an end date without a start date
 * fails, and so does an end earlier than the start. On failure it sets the matching
 * payment-summary line code and returns false.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateHourlyLineValidation
    {
        public static bool ValidateStardAndEndDate(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile) args.CompanyFile;
            IUnitOfWork unitOfWork = (IUnitOfWork) args.DataSession;

            const ValidationCodes codeSpecifyStartDate = ValidationCodes.PaymentSummaryLineStartDateExists;
            const ValidationCodes codeStartOrEndOnOrAfter = ValidationCodes.PaymentSummaryLineEndDateValueInvalid;

            IEmployeePaymentTemplateHourlyLine tempValue = (IEmployeePaymentTemplateHourlyLine) businessObject;

            if (tempValue.StartDate == null && tempValue.EndDate != null)
            {
                args.Result.Code = codeSpecifyStartDate;
                return false;
            }

            if (tempValue.StartDate != null && tempValue.EndDate != null)
            {
                // This compares the whole nullable values, time of day included, so an end at
                // 09:00 on the same day as a 14:00 start fails. Neither value is null here,
                // because both were checked above.
                if (tempValue.EndDate < tempValue.StartDate)
                {
                    args.Result.Code = codeStartOrEndOnOrAfter;
                    return false;
                }
            }

            return true;
        }
    }
}
