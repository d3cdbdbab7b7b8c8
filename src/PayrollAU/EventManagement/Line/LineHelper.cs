using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    /// <summary>
    /// Shared formatting helpers for the fixed-width payment summary lines.
    /// </summary>
    internal class LineHelper
    {
        public const string SingleWhitespace = " ";

        /// <summary>
        /// Name fields are only able to contain the letters a to z, numbers 0 to 9, the whitespace character, parentheses, ampersand, forward slash, apostrophe, quotation mark, hyphen or full stop.
        /// </summary>
        /// <param name="value">The name value to be filtered</param>
        /// <returns>The name value with all invalid characters removed</returns>
        public static string FilterIndividualName(string value)
        {
            // Null and empty values are returned unchanged, so callers must still handle null.
            if (!string.IsNullOrEmpty(value))
            {
                value = Regex.Replace(value, @"[^A-Za-z0-9\x20\x28\x29\x26\x2F\x27\x22\x2D\x2E]", string.Empty, RegexOptions.Compiled);
            }

            return value;
        }

        /// <summary>
        /// Address fields are only able to contain the letters a to z, numbers 0 to 9, the whitespace character, parentheses, ampersand, forward slash, apostrophe, quotation mark, hyphen or number sign.
        /// </summary>
        /// <param name="value">The address value to be filtered</param>
        /// <returns>The address value with all invalid characters removed</returns>
        public static string FilterAddress(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                value = Regex.Replace(value, @"[^A-Za-z0-9\x20\x28\x29\x26\x2F\x27\x22\x2D\x23]", string.Empty, RegexOptions.Compiled);
            }

            return value;
        }

        /// <summary>
        /// Dates are written as ddMMyyyy, for example 1 July 2019 as 01072019; a null date becomes
        /// eight zeros.
        /// </summary>
        public static string FormattedAtoDate(System.DateTime? date)
        {
            return date == null ? new string('0', 8) : ((System.DateTime)date).ToString("ddMMyyyy");
        }

        /// <summary>
        /// Finds the relevant IReportableEmployeePaymentSummaryField from the list, then converts the value to whole dollars.
        /// </summary>
        /// <param name="reportableEmployeePaymentSummaryFields">List to search through. In particular, this is designed to search through entries of PaymentSummary.Lines</param>
        /// <param name="reportablePaymentSummaryField">The field that we wish to search through the list for</param>
        /// <returns>The whole amount of the reportablePaymentSummaryField in the list. Otherwise, returns 0.</returns>
        public static int GetDollars(IList<IReportableEmployeePaymentSummaryField> reportableEmployeePaymentSummaryFields, IReportablePaymentSummaryField reportablePaymentSummaryField)
        {
            var value = 0;
            if (reportablePaymentSummaryField != null)
            {
                var fieldId = reportablePaymentSummaryField.Id;
                // Only the first matching line is used; duplicates for the same field are ignored.
                var field = reportableEmployeePaymentSummaryFields.FirstOrDefault(e => e.ReportablePaymentSummaryFieldId == fieldId);
                if (field != null)
                {
                    var amount = field.Amount;
                    // Negative amounts are reported as 0 rather than with a sign, which the
                    // 8-digit fields could not hold.
                    value = amount < 0 ? 0 : amount.LimitAtoMaximum();
                }
            }

            return value;
        }
    }
}
