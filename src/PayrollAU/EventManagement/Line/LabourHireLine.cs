/*
 * Builds one fixed-width text record for a single employee from the payroll details, the employee
 * card and the payment-summary lines. All the work happens in the constructor, and ToPsarFormat
 * only returns the finished string. Names and address parts are filtered through LineHelper,
 * amounts come from LineHelper.GetDollars using the supplied field lookup, and every text field is
 * uppercased and padded to its width. When every field stays within its width, the pieces add up
 * to 628 characters.
 */
using System;
using System.Linq;
using System.Text;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class LabourHireLine : PsarLine
    {
        private readonly StringBuilder _labourHire = new StringBuilder();

        /// <summary>
        /// The lookup is called with a field name and an empty second argument. GetDollars writes 0
        /// when the lookup returns null, when the field is not among the summary lines, or when its
        /// amount is negative.
        /// </summary>
        public LabourHireLine(IEmployeePayrollDetails employeePayrollDetails, ICard employee, Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField, IEmployeePaymentSummary employeePaymentSummary, int paymentSummarySessionPayrollYear)
        {
            var employeeTaxFileNumber = employeePayrollDetails.TaxFileNumber;
            var dateOfBirth = employeePayrollDetails.DateOfBirth;
            string name;
            string givenName1 = string.Empty;
            string givenName2 = string.Empty;
            // An individual gets a surname and two given names. For a company card the given names
            // stay empty, so each is written as 15 spaces.
            if (employee.IsIndividual)
            {
                name = LineHelper.FilterIndividualName(employee.Name);
                givenName1 = LineHelper.FilterIndividualName(employee.Name2.FirstGivenName());
                givenName2 = LineHelper.FilterIndividualName(employee.Name2.SecondGivenName());
            }
            else
            {
                name = LineHelper.FilterIndividualName(employee.CompanyName);
            }


            // Every address part comes from the address at index 1 of the card. The street is
            // split into two lines before those lines are filtered.
            var addressLines = AddressLinesUtility.GetAddressLinesBlock(employee.Addresses[1].Street);
            var addressLine1 = LineHelper.FilterAddress(addressLines.Line1);
            var addressLine2 = LineHelper.FilterAddress(addressLines.Line2);

            var city = LineHelper.FilterAddress(employee.Addresses[1].City);
            var state = LineHelper.FilterAddress(employee.Addresses[1].State);
            var postcode = LineHelper.FilterAddress(employee.Addresses[1].PostalCode);
            var country = LineHelper.FilterAddress(employee.Addresses[1].Country);

            // Missing start and finish dates become extreme values, so the clamping below replaces
            // them with the first and last days of the period.
            var employeeStartDate = employeePayrollDetails.StartDate ?? new DateTime(1900, 1, 1);
            var employeeFinishDate = employeePayrollDetails.TerminationDate ?? new DateTime(9999, 1, 1);
            // For payroll year Y, the period runs from 1 July of Y-1 to 30 June of Y.
            var startDate = new DateTime(paymentSummarySessionPayrollYear - 1, 7, 1);
            var endDate = new DateTime(paymentSummarySessionPayrollYear, 6, 30);

            var totalTaxWithheld = LineHelper.GetDollars(employeePaymentSummary.Lines, lookupReportablePaymentSummaryField("Total Tax Withheld", string.Empty));
            var grossPayments = LineHelper.GetDollars(employeePaymentSummary.Lines, lookupReportablePaymentSummaryField("Gross Payments", string.Empty));

            // O marks an original submission and A an amended one. It is the single character
            // written just before the trailing filler.
            var originalOrAmended = employeePaymentSummary.IsOriginalSubmission ? "O" : "A";

            var reportableSuperannuationContributions = LineHelper.GetDollars(employeePaymentSummary.Lines, lookupReportablePaymentSummaryField("Reportable Superannuation", string.Empty));

            _labourHire = new StringBuilder();
            _labourHire.Append("628DLVP");
            _labourHire.Append(StringUtility.Substring("001", 3).ToUpper().PadRight(3));
            // Spaces are removed from the tax file number before it is fitted to 9 characters.
            _labourHire.Append(StringUtility.Substring(employeeTaxFileNumber.Replace(" ", ""), 9).ToUpper().PadRight(9));
            // Writes eleven zeros, because the D11 format pads the integer 0 to 11 digits.
            _labourHire.AppendFormat("{0, -11:D11}", 0);
            _labourHire.Append(LineHelper.FormattedAtoDate(dateOfBirth));
            _labourHire.Append(StringUtility.Substring(name.RemoveExtraSpaces(), 30).ToUpper().PadRight(30));
            _labourHire.Append(StringUtility.Substring(givenName1, 15).ToUpper().PadRight(15));
            _labourHire.Append(StringUtility.Substring(givenName2, 15).ToUpper().PadRight(15));
            _labourHire.Append(StringUtility.Substring(addressLine1.RemoveExtraSpaces(), 38).ToUpper().PadRight(38));
            _labourHire.Append(StringUtility.Substring(addressLine2.RemoveExtraSpaces(), 38).ToUpper().PadRight(38));
            _labourHire.Append(StringUtility.Substring(city.RemoveExtraSpaces(), 27).ToUpper().PadRight(27));

            // Both branches write 27 characters: either OTH, then 9999, then a 20-character
            // country, or a 3-character state, a 4-character postcode and 20 spaces. The test
            // ignores case, so oth is written as OTH, and the postcode is dropped in that branch.
            if (state.ToUpper() == "OTH")
            {
                _labourHire.Append(state.ToUpper());
                _labourHire.Append("9999");
                _labourHire.Append(StringUtility.Substring(country.RemoveExtraSpaces(), 20).ToUpper().PadRight(20));
            }
            else
            {
                _labourHire.Append(StringUtility.Substring(state, 3).ToUpper().PadRight(3));
                _labourHire.Append(StringUtility.Substring(postcode, 4).ToUpper().PadRight(4));
                _labourHire.AppendFormat("{0, 20}", " ");
            }

            // Clamps the start date into the period for payroll year Y. A missing start (1900)
            // becomes 1 July of Y-1, and a start after 30 June of Y becomes 30 June of Y.
            if (employeeStartDate.Date > startDate.Date)
            {
                if (employeeStartDate.Date > endDate.Date)
                {
                    // employee starts on a date after the current session ends.
                    // this happens when financial year boundaries don't line up
                    // with the payroll year. put something sensible here, the
                    // ITO don't care
                    employeeStartDate = endDate.Date;
                }
            }
            else
            {
                employeeStartDate = startDate;
            }

            _labourHire.Append(LineHelper.FormattedAtoDate(employeeStartDate));

            // Clamps the finish date the same way. A missing finish (9999) or one after the period
            // becomes 30 June of Y, and a finish before 1 July of Y-1 becomes that day.
            if (employeeFinishDate.Date < endDate.Date)
            {
                if (employeeFinishDate.Date < startDate.Date)
                {
                    employeeFinishDate = startDate.Date;
                }
            }
            else
            {
                employeeFinishDate = endDate;
            }

            _labourHire.Append(LineHelper.FormattedAtoDate(employeeFinishDate));
            // Each amount is in whole dollars from GetDollars, never negative, and zero-padded to
            // 8 digits, so 1234 becomes 00001234. A value with more than 8 digits would make the
            // record longer.
            _labourHire.AppendFormat("{0, -8:D8}", totalTaxWithheld);
            _labourHire.AppendFormat("{0, -8:D8}", grossPayments);
            _labourHire.AppendFormat("{0, -8:D8}", reportableSuperannuationContributions);
            _labourHire.Append(originalOrAmended);
            // 359 spaces of filler follow the original-or-amended flag.
            _labourHire.AppendFormat("{0, 359}", " ");
        }

        public override string ToPsarFormat()
        {
            return _labourHire.ToString();
        }
    }
}
