/*
 * Renders the values of an FbtLine as one fixed-width text record. It can be built from the
 * eighteen values directly, or from an FbtLine, in which case the second constructor passes the
 * line's public fields to the first. ToString writes a record-type literal, the income type, tax
 * file number and date of birth, and then name and address columns cut and padded to fixed widths.
 * These are followed by the payment summary start and end dates, fifteen eight-digit amounts, a
 * few one-character codes and a final space fill. Apart from the fringe benefit amount, every
 * amount is a constant zero held in this class, and the fringe benefit indicator is a fixed
 * constant.
 */
using System;
using System.Text;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Types;
using StringUtility = VALNEVIK.Huxley.Utilities.StringUtility;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    internal class FbtLineRenderer
    {
        private readonly IncomeType _incomeType;
        private readonly Tfn _tfn;
        private readonly DateOfBirth _dateOfBirth;
        private readonly Surname _surname;
        private readonly FirstGivenName _firstGivenName;
        private readonly SecondGivenName _secondGivenName;
        private readonly StreetAddress1 _streetAddress1;
        private readonly StreetAddress2 _streetAddress2;
        private readonly Suburb _suburb;
        private readonly AddressState _state;
        private readonly Country _country;
        private readonly Postcode _postcode;
        private readonly StartDate _startDate;
        private readonly PayrollYearStartDate _payrollYearStartDate;
        private readonly PayrollYearEndDate _payrollYearEndDate;
        private readonly EndDate _endDate;
        private readonly AmendmentIndicator _amendmentIndicator;
        private readonly FringeBenefitAmount _fringeBenefitAmount;

        /// <summary>
        /// These amounts are always zero here, so each renders as "00000000" in its column.
        /// </summary>
        private readonly TotalTaxWithheld _totalTaxWithheld = new TotalTaxWithheld(0);
        private readonly Gross _gross = new Gross(0);
        private readonly AllowanceTotal _allowanceTotal = new AllowanceTotal(0);
        private readonly LumpSumA _lumpSumA = new LumpSumA(0);
        private readonly LumpSumB _lumpSumB = new LumpSumB(0);
        private readonly LumpSumD _lumpSumD = new LumpSumD(0);
        private readonly LumpSumE _lumpSumE = new LumpSumE(0);
        private readonly CommunityDevelopmentEmploymentProject _communityDevelopmentEmploymentProject = new CommunityDevelopmentEmploymentProject(0);
        /// <summary>
        /// A plain constant rather than a wrapper field, but formatted like the other amounts.
        /// </summary>
        private const int DeductibleAmountOfUndeductedAnnuityPurchasePrice = 0;
        private readonly ReportableEmployerSuperContributions _reportableEmployerSuperContributions = new ReportableEmployerSuperContributions(0);
        /// <summary>
        /// A single space, which stays one blank character after the upper-casing and padding in
        /// ToString.
        /// </summary>
        private readonly LumpSumAType _lumpSumAType = new LumpSumAType(" ");
        private readonly WorkplaceGiving _workplaceGiving = new WorkplaceGiving(0);
        private readonly UnionFees _unionFees = new UnionFees(0);
        private readonly ExemptForeignIncome _exemptForeignIncome = new ExemptForeignIncome(0);
        /// <summary>
        /// Written as an eight-digit zero amount, like the others.
        /// </summary>
        private const int Filler = 0;
        /// <summary>
        /// The same indicator value goes to IndividualLineRenderer.GetFringeBenefitIndicator for
        /// every record this class renders.
        /// </summary>
        private const PayrollUtility.FringeBenefitIndicator FringeBenefitIndicator = PayrollUtility.FringeBenefitIndicator.ReportablePaidToNonEmployeeInAustraliaFBT;

        public FbtLineRenderer(
            IncomeType incomeType,
            Tfn tfn,
            DateOfBirth dateOfBirth,
            Surname surname,
            FirstGivenName firstGivenName,
            SecondGivenName secondGivenName,
            StreetAddress1 streetAddress1,
            StreetAddress2 streetAddress2,
            Suburb suburb,
            AddressState state,
            Country country,
            Postcode postcode,
            StartDate startDate,
            PayrollYearStartDate payrollYearStartDate,
            PayrollYearEndDate payrollYearEndDate,
            EndDate endDate,
            AmendmentIndicator amendmentIndicator,
            FringeBenefitAmount fringeBenefitAmount)
        {
            _incomeType = incomeType;
            _tfn = tfn;
            _dateOfBirth = dateOfBirth;
            _surname = surname;
            _firstGivenName = firstGivenName;
            _secondGivenName = secondGivenName;
            _streetAddress1 = streetAddress1;
            _streetAddress2 = streetAddress2;
            _suburb = suburb;
            _state = state;
            _country = country;
            _postcode = postcode;
            _startDate = startDate;
            _payrollYearStartDate = payrollYearStartDate;
            _payrollYearEndDate = payrollYearEndDate;
            _endDate = endDate;
            _amendmentIndicator = amendmentIndicator;
            _fringeBenefitAmount = fringeBenefitAmount;
        }

        /// <summary>
        /// Chains to the first constructor with the line's public fields in parameter order.
        /// </summary>
        public FbtLineRenderer(FbtLine line):this(
            line.IncomeType,
            line.Tfn,
            line.DateOfBirth,
            line.Surname,
            line.FirstGivenName,
            line.SecondGivenName,
            line.StreetAddress1,
            line.StreetAddress2,
            line.Suburb,
            line.State,
            line.Country,
            line.Postcode,
            line.StartDate,
            line.PayrollYearStartDate,
            line.PayrollYearEndDate,
            line.EndDate,
            line.AmendmentIndicator,
            line.FringeBenefitAmount)
        {
        }

        public override string ToString()
        {
            // The tax file number loses its spaces before being cut to nine characters. Each text
            // column is then cut with Substring, upper-cased and padded with PadRight to its exact
            // width; for example, the suburb "Carlton" becomes "CARLTON" plus 20 spaces across its
            // 27 columns.
            var summaryLine = new StringBuilder()
                .Append("628DINB") // Record Type
                .Append(_incomeType.Value)
                .Append(StringUtility.Substring(_tfn.Value.Replace(" ", ""), 9).ToUpper().PadRight(9))
                .Append(LineHelper.FormattedAtoDate(_dateOfBirth.Value))
                .Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_surname.Value), 30).ToUpper().PadRight(30))
                .Append(StringUtility.Substring(_firstGivenName.Value, 15).ToUpper().PadRight(15))
                .Append(StringUtility.Substring(_secondGivenName.Value, 15).ToUpper().PadRight(15))
                .Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_streetAddress1.Value), 38).ToUpper().PadRight(38))
                .Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_streetAddress2.Value), 38).ToUpper().PadRight(38))
                .Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_suburb.Value), 27).ToUpper().PadRight(27));

            // Both branches fill 27 characters. A state of "OTH" in any letter case writes the
            // fixed code "9999" and a 20-character country. Any other state writes the state cut
            // to 3, the postcode cut to 4 and 20 blank country columns.
            if (_state.Value.ToUpper() == "OTH")
            {
                summaryLine.Append(_state.Value.ToUpper()); // 3 character state - "OTH"
                summaryLine.Append("9999"); // Fixed code for overseas
                summaryLine.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_country.Value), 20).ToUpper().PadRight(20));
            }
            else
            {
                summaryLine.Append(StringUtility.Substring(_state.Value, 3).ToUpper().PadRight(3));
                summaryLine.Append(StringUtility.Substring(_postcode.Value, 4).ToUpper().PadRight(4));
                summaryLine.AppendFormat("{0, 20}", " "); // Pad for overseas fields
            }

            // The stored start and end dates are passed to DateUtility together with the payroll
            // year bounds, and only the dates it returns are written.
            var startDate = DateUtility.PaymentSummaryStartDate(_payrollYearStartDate.Value, _payrollYearEndDate.Value, _startDate.Value);
            summaryLine.Append(LineHelper.FormattedAtoDate(startDate));

            var endDate = DateUtility.PaymentSummaryEndDate(_payrollYearStartDate.Value, _payrollYearEndDate.Value, _endDate.Value);
            summaryLine.Append(LineHelper.FormattedAtoDate(endDate));

            // Each "{0, -8:D8}" field zero-pads to eight digits, so a fringe benefit of 2500
            // becomes "00002500". The -8 only left-aligns, so a value of more than eight digits
            // widens the record and shifts later columns.
            summaryLine.AppendFormat("{0, -8:D8}", _totalTaxWithheld.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _gross.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _allowanceTotal.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _lumpSumA.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _lumpSumB.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _lumpSumD.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _lumpSumE.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _communityDevelopmentEmploymentProject.Value);
            summaryLine.AppendFormat("{0, -8:D8}", DeductibleAmountOfUndeductedAnnuityPurchasePrice);
            summaryLine.AppendFormat("{0, -8:D8}", _fringeBenefitAmount.Value);
            // The amendment indicator sits between the fringe benefit amount and the employer
            // super contributions, as the single character that FbtLine sets to "O" or "A".
            summaryLine.Append(_amendmentIndicator.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _reportableEmployerSuperContributions.Value);
            // PadRight(1) keeps this column one character wide even when the value is empty.
            summaryLine.Append(_lumpSumAType.Value.ToUpper().PadRight(1));
            summaryLine.AppendFormat("{0, -8:D8}", _workplaceGiving.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _unionFees.Value);
            summaryLine.AppendFormat("{0, -8:D8}", _exemptForeignIncome.Value);
            summaryLine.AppendFormat("{0, -8:D8}", Filler);
            summaryLine.Append(IndividualLineRenderer.GetFringeBenefitIndicator(FringeBenefitIndicator));
            // Right-aligning a single space in a field 274 wide writes 274 spaces.
            summaryLine.AppendFormat("{0, 274}", " "); // Fill to end of line

            return summaryLine.ToString();
        }
    }
}
