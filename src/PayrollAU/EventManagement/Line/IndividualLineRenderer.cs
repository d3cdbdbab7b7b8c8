/*
 * Turns the values of an IndividualLine into one fixed-width text record. Either constructor
 * copies every field into private read-only slots; the convenience one takes them straight from an
 * IndividualLine. ToString then appends each field in a fixed order. Text is trimmed with
 * StringUtility, uppercased and space-padded, and amounts are written as eight-digit zero-padded
 * numbers, so each field starts at a fixed column as long as the values fit. The state branch and
 * trailing filler keep the total layout stable.
 */
using System;
using System.Text;

using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Types;
using FringeBenefitIndicator = VALNEVIK.Huxley.Utilities.PayrollUtility.FringeBenefitIndicator;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    /// <summary>
    /// Renders one IndividualLine; holds no state beyond the values copied in at construction.
    /// </summary>
    internal class IndividualLineRenderer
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
        private readonly TotalTaxWithheld _totalTaxWithheld;
        private readonly Gross _gross;
        private readonly AllowanceTotal _allowanceTotal;
        private readonly LumpSumA _lumpSumA;
        private readonly LumpSumB _lumpSumB;
        private readonly LumpSumD _lumpSumD;
        private readonly LumpSumE _lumpSumE;
        private readonly CommunityDevelopmentEmploymentProject _communityDevelopmentEmploymentProject;
        private readonly AmendmentIndicator _amendmentIndicator;
        private readonly ReportableEmployerSuperContributions _reportableEmployerSuperContributions;
        private readonly LumpSumAType _lumpSumAType;
        private readonly WorkplaceGiving _workplaceGiving;
        private readonly UnionFees _unionFees;
        private readonly ExemptForeignIncome _exemptForeignIncome;
        private readonly FringeBenefitIndicator _fringeBenefitIndicator;
        private readonly FringeBenefitAmount _fringeBenefitAmount;

        /// <summary>
        /// Written as zero in its eight-digit slot on every record.
        /// </summary>
        private  const int DeductibleAmountOfUndeductedAnnuityPurchasePrice = 0;
        /// <summary>
        /// Zero written into the eight-digit slot after exempt foreign income.
        /// </summary>
        private const int Filler = 0;

        public IndividualLineRenderer(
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
            TotalTaxWithheld totalTaxWithheld,
            Gross gross,
            AllowanceTotal allowanceTotal,
            LumpSumA lumpSumA,
            LumpSumB lumpSumB,
            LumpSumD lumpSumD,
            LumpSumE lumpSumE,
            CommunityDevelopmentEmploymentProject communityDevelopmentEmploymentProject,
            AmendmentIndicator amendmentIndicator,
            ReportableEmployerSuperContributions reportableEmployerSuperContributions,
            LumpSumAType lumpSumAType,
            WorkplaceGiving workplaceGiving,
            UnionFees unionFees,
            ExemptForeignIncome exemptForeignIncome,
            FringeBenefitIndicator fringeBenefitIndicator,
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
            _totalTaxWithheld = totalTaxWithheld;
            _gross = gross;
            _allowanceTotal = allowanceTotal;
            _lumpSumA = lumpSumA;
            _lumpSumB = lumpSumB;
            _lumpSumD = lumpSumD;
            _lumpSumE = lumpSumE;
            _communityDevelopmentEmploymentProject = communityDevelopmentEmploymentProject;
            _amendmentIndicator = amendmentIndicator;
            _reportableEmployerSuperContributions = reportableEmployerSuperContributions;
            _lumpSumAType = lumpSumAType;
            _workplaceGiving = workplaceGiving;
            _unionFees = unionFees;
            _exemptForeignIncome = exemptForeignIncome;
            _fringeBenefitIndicator = fringeBenefitIndicator;
            _fringeBenefitAmount = fringeBenefitAmount;
        }

        /// <summary>
        /// Maps each public field of the line to the matching parameter; note TotalTax feeds
        /// totalTaxWithheld.
        /// </summary>
        public IndividualLineRenderer(IndividualLine line)
            : this(line.IncomeType,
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
                line.TotalTax,
                line.Gross,
                line.AllowanceTotal,
                line.LumpSumA,
                line.LumpSumB,
                line.LumpSumD,
                line.LumpSumE,
                line.CommunityDevelopmentEmploymentProject,
                line.AmendmentIndicator,
                line.ReportableEmployerSuperContributions,
                line.LumpSumAType,
                line.WorkplaceGiving,
                line.UnionFees,
                line.ExemptForeignIncome,
                line.FringeBenefitIndicator,
                line.FringeBenefitAmount)
        {
        }

        /// <summary>
        /// Field order and widths define the record layout, so inserting, removing or resizing any
        /// append shifts every later column.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();

            // Fixed prefix written at the start of every record.
            builder.Append("628DINB");
            // The income type value is appended as it stands, with no padding or trimming.
            builder.Append(_incomeType.Value);
            // Spaces are stripped from the TFN before it is limited to nine characters and
            // right-padded to nine, so "123 456 789" becomes "123456789".
            builder.Append(StringUtility.Substring(_tfn.Value.Replace(" ", ""), 9).ToUpper().PadRight(9));
            builder.Append(_dateOfBirth.Value.FormattedAtoDate());
            // Surname and address parts have repeated spaces collapsed first; the given names
            // below are only limited, uppercased and padded to 15.
            builder.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_surname.Value), 30).ToUpper().PadRight(30));
            builder.Append(StringUtility.Substring(_firstGivenName.Value, 15).ToUpper().PadRight(15));
            builder.Append(StringUtility.Substring(_secondGivenName.Value, 15).ToUpper().PadRight(15));
            builder.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_streetAddress1.Value), 38).ToUpper().PadRight(38));
            builder.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_streetAddress2.Value), 38).ToUpper().PadRight(38));
            builder.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_suburb.Value), 27).ToUpper().PadRight(27));
            // Both branches write 27 characters: "OTH" plus "9999" plus a 20-character country, or
            // a 3-character state, 4-character postcode and 20 spaces, so the dates after them
            // always start at the same column.
            if (_state.Value.ToUpper() == "OTH") {
                builder.Append(_state.Value.ToUpper());
                builder.Append("9999");
                builder.Append(StringUtility.Substring(StringUtility.RemoveExtraSpaces(_country.Value), 20).ToUpper().PadRight(20));
            } else {
                builder.Append(StringUtility.Substring(_state.Value, 3).ToUpper().PadRight(3));
                builder.Append(StringUtility.Substring(_postcode.Value, 4).ToUpper().PadRight(4));

                // A single space right-aligned in a width of 20 yields 20 spaces in place of the
                // country.
                builder.AppendFormat("{0, 20}", " ");
            }
            // The written dates come from DateUtility using the year bounds as well as the line's
            // own date, not from StartDate and EndDate directly.
            var startDateToUse = DateUtility.PaymentSummaryStartDate(_payrollYearStartDate.Value, _payrollYearEndDate.Value, _startDate.Value);
            builder.Append(startDateToUse.FormattedAtoDate());
            var enddateToUse = DateUtility.PaymentSummaryEndDate(_payrollYearStartDate.Value, _payrollYearEndDate.Value, _endDate.Value);
            builder.Append(enddateToUse.FormattedAtoDate());
            // Format "-8:D8" zero-pads to eight digits and left-aligns in eight columns, so 1234
            // becomes "00001234"; the width stays eight only for values from 0 to 99999999.
            builder.AppendFormat("{0, -8:D8}", _totalTaxWithheld.Value);
            builder.AppendFormat("{0, -8:D8}", _gross.Value);
            builder.AppendFormat("{0, -8:D8}", _allowanceTotal.Value);
            builder.AppendFormat("{0, -8:D8}", _lumpSumA.Value);
            builder.AppendFormat("{0, -8:D8}", _lumpSumB.Value);
            builder.AppendFormat("{0, -8:D8}", _lumpSumD.Value);
            builder.AppendFormat("{0, -8:D8}", _lumpSumE.Value);
            builder.AppendFormat("{0, -8:D8}", _communityDevelopmentEmploymentProject.Value);
            builder.AppendFormat("{0, -8:D8}", DeductibleAmountOfUndeductedAnnuityPurchasePrice);
            builder.AppendFormat("{0, -8:D8}", _fringeBenefitAmount.Value);
            // One-character amendment flag, "O" or "A" when built from IndividualLine.
            builder.Append(_amendmentIndicator.Value);
            builder.AppendFormat("{0, -8:D8}", _reportableEmployerSuperContributions.Value);
            // LumpSumAType is "T", "R" or empty from IndividualLine; PadRight(1) turns the empty
            // case into one space so the slot is always present.
            builder.Append(_lumpSumAType.Value.ToUpper().PadRight(1));
            builder.AppendFormat("{0, -8:D8}", _workplaceGiving.Value);
            builder.AppendFormat("{0, -8:D8}", _unionFees.Value);
            builder.AppendFormat("{0, -8:D8}", _exemptForeignIncome.Value);
            builder.AppendFormat("{0, -8:D8}", Filler);
            // Always one character from GetFringeBenefitIndicator.
            builder.Append(GetFringeBenefitIndicator(_fringeBenefitIndicator));
            // A single space right-aligned in a width of 274 gives 274 trailing spaces that close
            // the record.
            builder.AppendFormat("{0, 274}", " ");

            return builder.ToString();
        }

        /// <summary>
        /// Maps the two signed states to "Y" and "N"; any other indicator value, including ones
        /// added later, renders as a single space so the column width holds.
        /// </summary>
        public static string GetFringeBenefitIndicator(FringeBenefitIndicator fringeBenefitIndicator)
        {
            switch (fringeBenefitIndicator)
            {
                case FringeBenefitIndicator.FringeBenefitAmountPositive:
                    return "Y";
                case FringeBenefitIndicator.FringeBenefitAmountNegative:
                    return "N";
                default:
                    return " ";
            }
        }
    }
}
