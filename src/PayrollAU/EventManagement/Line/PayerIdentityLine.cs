/*
 * Builds the fixed-width record that describes the paying company: its tax identifier and branch,
 * the payroll year, its names, its street address and its contact person. Everything is assembled
 * in the constructor, and ToPsarFormat returns the result. Every null input is turned into an
 * empty string first, so the padding calls below always receive a string. All text fields except
 * the tax identifier are uppercased, and when each fits its width the record is 628 characters
 * long.
 */
using System;
using System.Text;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class PayerIdentityLine : PsarLine
    {
        private readonly StringBuilder _output;

        public PayerIdentityLine(int payrollYear, IPaymentSummaryCompanyContactDetails companyContactDetails, IPaymentSummaryCompanyDetails companyDetails)
        {
            var companyTaxIdentifier = companyContactDetails.AbnOrWpn ?? string.Empty;
            // The branch code depends on the identifier, so the identifier has to be read first;
            // GetFormattedAbnBranch covers the cases.
            var companyBranchNumber = GetFormattedAbnBranch(companyTaxIdentifier, companyContactDetails.AbnBranch);

            var companyName = companyDetails.CompanyName ?? string.Empty;
            var tradingName = companyDetails.TradingName ?? string.Empty;

            var companyAddress1 = companyDetails.StreetAddress1 ?? string.Empty;
            var companyAddress2 = companyDetails.StreetAddress2 ?? string.Empty;
            var companyCity = companyDetails.City ?? string.Empty;
            var companyState = companyDetails.State ?? string.Empty;
            var companyPostcode = companyDetails.Postcode ?? string.Empty;
            var companyCountry = companyDetails.Country ?? string.Empty;

            var contactContactName = companyContactDetails.Name ?? string.Empty;
            var contactContactPhoneNumber = companyContactDetails.Phone ?? string.Empty;
            var contactContactFaxNumber = companyContactDetails.Fax ?? string.Empty;

            _output = new StringBuilder();
            _output.Append("628IDENTITY");
            // Spaces are removed from the identifier before it is fitted to 11 characters.
            _output.Append(StringUtility.Substring(companyTaxIdentifier.Replace(" ", ""), 11).PadRight(11));
            
            if (companyBranchNumber == "0")
            {
                companyBranchNumber = "1";
            }

            // The branch is fitted to 3 characters and left-padded with zeros, so the empty branch
            // returned for a missing identifier is written as 000.
            _output.Append(StringUtility.Substring(companyBranchNumber, 3).ToUpper().PadLeft(3, '0'));
            // The year is appended as its plain digits with no padding, so the layout assumes a
            // four-digit year.
            _output.Append(payrollYear);
            _output.Append(StringUtility.Substring(companyName, 200).ToUpper().PadRight(200));
            _output.Append(StringUtility.Substring(tradingName, 200).ToUpper().PadRight(200));
            _output.Append(StringUtility.Substring(companyAddress1, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(companyAddress2, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(companyCity, 27).ToUpper().PadRight(27));
            // This is the same 27-character state block as in the employee record: OTH, 9999 and
            // the country, or else the state, the postcode and 20 spaces.
            if (companyState.ToUpper() == "OTH")
            {
                _output.Append(companyState.ToUpper());
                _output.Append("9999");
                _output.Append(StringUtility.Substring(companyCountry, 20).ToUpper().PadRight(20));
            }
            else
            {
                _output.Append(StringUtility.Substring(companyState, 3).ToUpper().PadRight(3));
                _output.Append(StringUtility.Substring(companyPostcode, 4).ToUpper().PadRight(4));
                _output.AppendFormat("{0, 20}", " ");
            }

            _output.Append(StringUtility.Substring(contactContactName, 38).ToUpper().PadRight(38));
            _output.Append(StringUtility.Substring(contactContactPhoneNumber, 15).ToUpper().PadRight(15));
            _output.Append(StringUtility.Substring(contactContactFaxNumber, 15).ToUpper().PadRight(15));
            // A single trailing space closes the record.
            _output.Append(LineHelper.SingleWhitespace);
        }

        /// <summary>
        /// Maps the identifier and the stored branch to a branch code. An empty identifier gives an
        /// empty string, and an identifier starting with 00 after trimming gives 000. Otherwise
        /// branch 0 gives 001, and any other branch is zero-padded to three digits, so 7 becomes
        /// 007.
        /// </summary>
        private static string GetFormattedAbnBranch(string abnString, int abnBranchNumber)
        {
            if (string.IsNullOrEmpty(abnString))
            {
                return string.Empty;
            }
            else if (abnString.Trim().StartsWith("00"))
            {
                return "000";
            }
            else
            {
                return abnBranchNumber != 0 ? abnBranchNumber.ToString("000") : "001";
            }
        }

        public override string ToPsarFormat()
        {
            return _output.ToString();
        }
    }
}
