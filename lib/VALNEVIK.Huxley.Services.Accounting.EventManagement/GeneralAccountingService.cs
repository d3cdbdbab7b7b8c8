using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of GeneralAccountingService: which validation errors an end-of-year adjustment may pass.
    /// </summary>
    public partial class GeneralAccountingService
    {
        /// <summary>
        /// End-of-year adjustments are posted into the year being closed, so the errors that only say the date
        /// lies in a closed or previous financial year do not stop them; any other error does.
        /// </summary>
        private static bool CanIgnoreErrorsForEofy(IEnumerable<IValidationResult> validationResults)
        {
            return validationResults
                .Where(r => r.Severity == Severity.Error)
                .All(r => r.Code == ValidationCodes.FinancialPeriodHasBeenClosed
                          || r.Code == ValidationCodes.RetainedEarningsNotAllowedToChangeError
                          || r.Code == ValidationCodes.RetainedEarningsNoChangeEntitlementError);
        }
    }
}
