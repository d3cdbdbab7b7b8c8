/*
 * Builds one fixed-width text record for an employment termination payment from an employee's
 * payroll details, card and payment summary. All of the work happens in the constructor, and
 * ToPsarFormat only returns the text it built. Names and address parts are filtered through
 * LineHelper, then each is cut, upper-cased and right-padded to its column width, so every field
 * starts at a fixed offset. Three dollar amounts are looked up by reportable field name and
 * zero-padded to eight digits. The tail depends on payrollYear: before 2013 it writes
 * death-benefit and transitional flags, and from 2013 a single ETP code, followed by the amendment
 * indicator and a space fill.
 */
using System;
using System.IO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Businesslayer.Services.PayrollAU.Builders;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Utilities;
using static VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line.LineHelper;
using StringUtility = VALNEVIK.Huxley.Utilities.StringUtility;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class EmploymentTerminationPaymentLine : PsarLine
    {
        /// <summary>
        /// Filled once by the constructor and not changed afterwards, so repeated ToPsarFormat
        /// calls return the same text.
        /// </summary>
        private readonly System.Text.StringBuilder _etp = new System.Text.StringBuilder();

        public EmploymentTerminationPaymentLine(IEmployeePayrollDetails employeePayrollDetails, ICard employee, Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField, IEmployeePaymentSummary employeePaymentSummary, int payrollYear)
        {
            var tfn = employeePayrollDetails.TaxFileNumber;
            string surname;
            var firstGivenName = string.Empty;
            var secondGivenName = string.Empty;
            // For a non-individual card the company name fills the surname column and both given
            // names stay empty, which the padding below turns into 30 spaces.
            if (employee.IsIndividual)
            {
                surname = FilterIndividualName(employee.Name);
                firstGivenName = FilterIndividualName(employee.Name2.FirstGivenName());
                secondGivenName = FilterIndividualName(employee.Name2.SecondGivenName());
            }
            else
            {
                surname = FilterIndividualName(employee.CompanyName);
            }
            // Every address part comes from the entry at index 1 of employee.Addresses, and
            // AddressLinesUtility splits its street into two lines.
            var addressLinesBlock = AddressLinesUtility.GetAddressLinesBlock(employee.Addresses[1].Street);
            var streetAddress1 = FilterAddress(addressLinesBlock.Line1);
            var streetAddress2 = FilterAddress(addressLinesBlock.Line2);
            var suburb = FilterAddress(employee.Addresses[1].City);
            var state = FilterAddress(employee.Addresses[1].State);
            var postcode = FilterAddress(employee.Addresses[1].PostalCode);
            var country = FilterAddress(employee.Addresses[1].Country);
            DateTime? dateOfBirth = employeePayrollDetails.DateOfBirth;
            DateTime? paymentDate = employeePaymentSummary.EtpInformation.PaymentDate;
            
            // Each amount is what LineHelper.GetDollars reads from the summary lines for the field
            // that the lookup returns for that name, called with an empty second argument.
            var etpTaxWithheld = GetDollars(
                employeePaymentSummary.Lines, lookupReportablePaymentSummaryField.Invoke("ETP - Tax Withheld", ""));

            var etpTaxableComponent =
                GetDollars(
                    employeePaymentSummary.Lines,
                    lookupReportablePaymentSummaryField.Invoke("ETP - Taxable component", ""));

            var etpTaxFreeComponent =
                GetDollars(
                    employeePaymentSummary.Lines,
                    lookupReportablePaymentSummaryField.Invoke("ETP - Tax free component", ""));

            string deathBenefitCode;
            string transitional;

            // "O" for an original submission and "A" otherwise; it is written near the end of the
            // record.
            var employeePaymentSummaryType =  employeePaymentSummary.IsOriginalSubmission ? "O" : "A";
            _etp.Append("628DEMP");
            // Spaces are removed from the tax file number before it is cut to 9 characters, so
            // "123 456 789" becomes "123456789", and a shorter value is right-padded with spaces.
            _etp.Append(StringUtility.Substring(tfn.Replace(" ", ""), 9).ToUpper().PadRight(9));
            // Every text field follows the same pattern: Substring cuts it to the column width,
            // ToUpper follows, and PadRight restores the exact width. For example, the surname
            // "Smith" becomes "SMITH" followed by 25 spaces.
            _etp.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(surname), 30).ToUpper().PadRight(30));
            _etp.Append(StringUtility.Substring(firstGivenName, 15).ToUpper().PadRight(15));
            _etp.Append(StringUtility.Substring(secondGivenName, 15).ToUpper().PadRight(15));
            _etp.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(streetAddress1), 38).ToUpper().PadRight(38));
            _etp.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(streetAddress2), 38).ToUpper().PadRight(38));
            _etp.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(suburb), 27).ToUpper().PadRight(27));

            // Both branches take 27 characters: 3 for the state, 4 for the postcode and 20 for the
            // country. A state equal to "OTH" in any letter case writes the fixed overseas code
            // and the country. Any other state writes the state and postcode and leaves the
            // country columns blank.
            if (state.ToUpper() == "OTH")
            {
                _etp.Append(state.ToUpper()); // 3 character state - "OTH"
                _etp.Append("9999"); // Fixed code for overseas
                _etp.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(country), 20).ToUpper().PadRight(20));
            }
            else
            {
                _etp.Append(StringUtility.Substring(state, 3).ToUpper().PadRight(3));
                _etp.Append(StringUtility.Substring(postcode, 4).ToUpper().PadRight(4));
                _etp.AppendFormat("{0, 20}", " "); // Pad for overseas fields
            }
            _etp.Append(FormattedAtoDate(dateOfBirth));

            _etp.Append(FormattedAtoDate(paymentDate));
            
            // D8 zero-pads to eight digits and -8 only left-aligns, so 1234 becomes "00001234". A
            // value above 99999999, or a negative one, produces more than eight characters and
            // moves every later field.
            _etp.AppendFormat("{0, -8:D8}", etpTaxWithheld);
            _etp.AppendFormat("{0, -8:D8}", etpTaxableComponent);
            _etp.AppendFormat("{0, -8:D8}", etpTaxFreeComponent);

            if(payrollYear < 2013)
            {
                // The first flag is "Y" only when a death benefit type is set and at least one of
                // the three amounts is positive. If all three amounts are zero, it is "N" and the
                // code is blank.
                if ((employeePaymentSummary.EtpInformation.DeathBenefit != DeathBenefitType.None) && (etpTaxWithheld > 0 || etpTaxableComponent > 0 || etpTaxFreeComponent > 0))
                {
                    transitional = "Y";
                    switch (employeePaymentSummary.EtpInformation.DeathBenefit)
                    {
                        case DeathBenefitType.Dependent:
                            deathBenefitCode = "D";
                            break;
                        case DeathBenefitType.TaxDependent:
                            deathBenefitCode = "T";
                            break;
                        default:
                            deathBenefitCode = "O";
                            break;
                    }
                }
                else
                {
                    transitional = "N";
                    deathBenefitCode = string.Empty;
                }
                _etp.Append(transitional);
                // An empty code still takes one column, because the -1 alignment pads it to a
                // single space.
                _etp.AppendFormat("{0, -1}", deathBenefitCode);

                var isTransitional = employeePaymentSummary.EtpInformation.IsTransitional ? "Y" : "N";
                _etp.Append(isTransitional);

                var isFromEarlyIncomeYear = employeePaymentSummary.EtpInformation.IsFromEarlyIncomeYear ? "Y" : "N";
                _etp.Append(isFromEarlyIncomeYear);
            }
            else
            {
                // From 2013 the ETP code is required, and a missing one stops construction with
                // InvalidDataException before anything further is appended.
                if (employeePaymentSummary.EtpInformation.EtpCode == null)
                    throw new InvalidDataException("Etp Code cannot be null");
                _etp.Append(employeePaymentSummary.EtpInformation.EtpCode.Value);
            }

            _etp.Append(employeePaymentSummaryType);
            // The pre-2013 branch writes four one-character flags and the later branch writes only
            // the code, and the fill here is three spaces wider for the later years.
            _etp.AppendFormat(payrollYear < 2013 ? "{0, 377}" : "{0, 380}", " "); // Fill to end of line
        }

        public override string ToPsarFormat()
        {
            return _etp.ToString();
        }
    }
}
