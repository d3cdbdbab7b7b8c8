using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class creates validation logic for the <see cref="IReportableEmployeePaymentSummaryField.GeneratedAmount"/> property
    /// of the <see cref="IReportableEmployeePaymentSummaryField"/> entity.
    /// </summary>
    internal class ReportableEmployeePaymentSummaryFieldValidation
    {
        /// <summary>
        /// This method checks that the <see cref="IReportableEmployeePaymentSummaryField.GeneratedAmount"/> is a whole dollar amount
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateGeneratedAmountIsWholeDollars(object businessObject, BusinessRuleArgs args)
        {
            var summaryField = (IReportableEmployeePaymentSummaryField)businessObject;

            // Rounding to zero places and comparing with the original detects any cents; for
            // example, 1250.40 rounds to 1250 and fails, while 1250.00 passes.
            var roundedValue = summaryField.GeneratedAmount.Round(0);
            if (roundedValue != summaryField.GeneratedAmount)
            {
                args.Result.Code = ValidationCodes.PayrollAUPaymentSummaryFieldGeneratedAmountIsNotWholeDollarAmount;
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// This method checks that the <see cref="IReportableEmployeePaymentSummaryField.Amount"/> is a whole dollar
        /// </summary>
        /// <param name="businessObject">A reportable employee payment summary field</param>
        /// <param name="args">business rule arguments</param>
        /// <returns></returns>
        public static bool ValidateAmountIsWholeDollars(object businessObject, BusinessRuleArgs args)
        {
            var summaryField = (IReportableEmployeePaymentSummaryField)businessObject;

            // Same whole-dollar test as GeneratedAmount, applied to the entered Amount with its
            // own error code; 99.99 rounds to 100 and fails.
            var roundedValue = summaryField.Amount.Round(0);
            if (roundedValue != summaryField.Amount)
            {
                args.Result.Code = ValidationCodes.PayrollAUPaymentSummaryFieldAmountIsNotWholeDollarAmount;
                return false;
            }

            return true;
        }
    }
}
