/*
 * Builds one fixed-width payment summary record for an employee from a payment summary, its
 * payroll details and a card record, then renders it as text. The constructor gets the payroll
 * details and the card through the caller's delegates and fills the name and address fields from
 * the card. It reads every dollar amount through GetDollars, which pairs a field name and
 * description with the stored lookup delegate and searches the summary's lines via LineHelper.
 * Summed totals are capped at MaxAmount, and the two fringe benefit fields are derived last from
 * amounts already read. ToPsarFormat hands the finished read-only fields to
 * IndividualLineRenderer.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Types;
using FringeBenefitIndicator = VALNEVIK.Huxley.Utilities.PayrollUtility.FringeBenefitIndicator;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    /// <summary>
    /// Holds one employee's record as read-only value objects, all set once in the constructor and
    /// rendered later by IndividualLineRenderer.
    /// </summary>
    public class IndividualLine : PsarLine
    {
        public readonly IncomeType IncomeType;
        public readonly Tfn         Tfn;
        /// <summary>
        /// Starts empty so a non-individual card, which only sets Surname, still renders blank
        /// given names instead of failing on a missing value.
        /// </summary>
        public readonly FirstGivenName FirstGivenName = new FirstGivenName(string.Empty);
        public readonly SecondGivenName SecondGivenName = new SecondGivenName(string.Empty);
        public readonly Surname Surname;
        public readonly DateOfBirth DateOfBirth;
        public readonly StreetAddress1 StreetAddress1;
        public readonly StreetAddress2 StreetAddress2;
        public readonly Suburb Suburb;
        public readonly AddressState State;
        public readonly Country Country;
        public readonly Postcode Postcode;
        public readonly StartDate StartDate;
        public readonly PayrollYearStartDate PayrollYearStartDate;
        public readonly PayrollYearEndDate PayrollYearEndDate;
        public readonly EndDate EndDate;
        public readonly TotalTaxWithheld TotalTax;
        public readonly Gross Gross;
        public readonly AllowanceTotal AllowanceTotal;

        public readonly LumpSumA LumpSumA;
        public readonly LumpSumB LumpSumB;
        public readonly LumpSumD LumpSumD;
        public readonly LumpSumE LumpSumE;

        public readonly CommunityDevelopmentEmploymentProject CommunityDevelopmentEmploymentProject;
        public readonly ReportableFringeBenefitAmount ReportableFringeBenefitAmount;
        public readonly ExemptReportableFringeBenefitAmount ExemptReportableFringeBenefitAmount;
        public readonly AmendmentIndicator AmendmentIndicator;
        public readonly ReportableEmployerSuperContributions ReportableEmployerSuperContributions;
        public readonly WorkplaceGiving WorkplaceGiving;
        public readonly UnionFees UnionFees;
        public readonly ExemptForeignIncome ExemptForeignIncome;
        public readonly FringeBenefitIndicator FringeBenefitIndicator;
        public readonly FringeBenefitAmount FringeBenefitAmount;
        /// <summary>
        /// Stays empty unless a termination or redundancy amount is positive; the renderer pads it
        /// to one space.
        /// </summary>
        public readonly LumpSumAType LumpSumAType = new LumpSumAType("");

        /// <summary>
        /// Caller-supplied resolver from a field name plus description to a field definition; every
        /// GetDollars call goes through it.
        /// </summary>
        private readonly Func<string, string, IReportablePaymentSummaryField> _lookupReportablePaymentSummaryField;
        /// <summary>
        /// The summary's own lines, which LineHelper.GetDollars searches for the resolved field.
        /// </summary>
        private readonly IList<IReportableEmployeePaymentSummaryField> _employeePaymentSummaryFields;

        /// <summary>
        /// Largest eight-digit value, matching the eight-digit zero-padded amount slots the
        /// renderer writes; the summed totals are clamped to it.
        /// </summary>
        private const int MaxAmount = 99999999;

        /// <summary>
        /// Leaves every field at its default except the three with initializers; the lookup
        /// delegate and summary lines stay unset.
        /// </summary>
        public IndividualLine() { }

        /// <summary>
        /// Each amount is looked up by a field name plus a description. The lookup delegate
        /// resolves the pair and LineHelper.GetDollars reads the first matching summary line.
        /// </summary>
        public IndividualLine(IEmployeePaymentSummary employeePaymentSummary, int payrollYear,
            Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails, Func<int, LookupContext.CardItem> lookupCardItem,
            Func<int?, IncomeType> lookupIncomeType, Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField)
        {
            _lookupReportablePaymentSummaryField = lookupReportablePaymentSummaryField;
            _employeePaymentSummaryFields = employeePaymentSummary.Lines;

            // Resolves the payroll details by the summary's id, then the card by the employee id
            // from those details, so the second lookup depends on the first.
            var employeePayrollDetails = lookupEmployeePayrollDetails(employeePaymentSummary.EmployeePayrollDetailsId);
            var cardItem = lookupCardItem(employeePayrollDetails.EmployeeId);

            // The nine allowance fields are matched by name alone with an empty description; their
            // sum becomes AllowanceTotal.
            const string Othr1 = "Allowance 1";
            const string Othr1Desc = "";
            const string Othr2 = "Allowance 2";
            const string Othr2Desc = "";
            const string Othr3 = "Allowance 3";
            const string Othr3Desc = "";
            const string Othr4 = "Allowance 4";
            const string Othr4Desc = "";
            const string Othr5 = "Allowance 5";
            const string Othr5Desc = "";
            const string Othr6 = "Allowance 6";
            const string Othr6Desc = "";
            const string Othr7 = "Allowance 7";
            const string Othr7Desc = "";
            const string Othr8 = "Allowance 8";
            const string Othr8Desc = "";
            const string Othr9 = "Allowance 9";
            const string Othr9Desc = "";

            const string LumpA = "Lump Sum Payments A";
            const string Termination = "Termination";
            const string Redundancy = "Redundancy";

            // The accrual descriptions are built from payrollYear; for 2024 they read "Accrued in
            // 2022-2023", "Accrued in 2021-2022" and "Accrued prior to 1/7/2021", and must match
            // the stored descriptions exactly to be found.
            string AccruedOneYearBack = string.Format("Accrued in {0}-{1}", payrollYear - 2, payrollYear - 1);
            const string LumpE = "Lump Sum Payments E";
            string AccruedTwoYearBack = string.Format("Accrued in {0}-{1}", payrollYear - 3, payrollYear - 2);
            string AccruedPreviously = string.Format("Accrued prior to 1/7/{0}", payrollYear - 3);

            const string WkGv1 = "Work Place Giving 1";
            const string WkGv1Desc = "";
            const string WkGv2 = "Work Place Giving 2";
            const string WkGv2Desc = "";
            const string WkGv3 = "Work Place Giving 3";
            const string WkGv3Desc = "";

            const string Ded1 = "Deduction 1 - Union Fees";
            const string Ded1Desc = "";
            const string Ded2 = "Deduction 2 - Prof Assoc";
            const string Ded2Desc = "";

            // An individual card gives the surname from Name and both given names split out of
            // Name2; any other card puts CompanyName in Surname and keeps the empty given names.
            if (cardItem.IsIndividual)
            {
                Surname = new Surname(LineHelper.FilterIndividualName(cardItem.Name));
                FirstGivenName = new FirstGivenName(LineHelper.FilterIndividualName(PayrollUtility.FirstGivenName(cardItem.Name2)));
                SecondGivenName = new SecondGivenName(LineHelper.FilterIndividualName(PayrollUtility.SecondGivenName(cardItem.Name2)));
            }
            else
            {
                Surname = new Surname(LineHelper.FilterIndividualName(cardItem.CompanyName));
            }

            // The street text of the address at index 1 is split into two address lines; the
            // suburb, state, country and postcode below read the same entry.
            var lines = AddressLinesUtility.GetAddressLinesBlock(cardItem.CardAddresses[1].Street);

            // These year bounds are computed before the dates below because StartDate and EndDate
            // fall back to them.
            PayrollYearStartDate = new PayrollYearStartDate(DateUtility.PayrollYearStartDate(payrollYear));
            PayrollYearEndDate = new PayrollYearEndDate(DateUtility.PayrollYearEndDate(payrollYear));

            // Each missing allowance is assumed to add its GetDollars result (e.g. 0) to the
            // total; the sum is clamped afterwards, so 120000000 becomes 99999999.
            AllowanceTotal = new AllowanceTotal(
                GetDollars(Othr1, Othr1Desc) +
                GetDollars(Othr2, Othr2Desc) +
                GetDollars(Othr3, Othr3Desc) +
                GetDollars(Othr4, Othr4Desc) +
                GetDollars(Othr5, Othr5Desc) +
                GetDollars(Othr6, Othr6Desc) +
                GetDollars(Othr7, Othr7Desc) +
                GetDollars(Othr8, Othr8Desc) +
                GetDollars(Othr9, Othr9Desc));
            if (AllowanceTotal.Value > MaxAmount)
                AllowanceTotal = new AllowanceTotal(MaxAmount);

            // LumpSumA defaults to zero; the redundancy check runs after the termination check, so
            // when both are positive redundancy wins, e.g. termination 500 and redundancy 300 give
            // 300 with type "R".
            LumpSumA = new LumpSumA(0);
            int IndTerminationGVal = GetDollars(LumpA, Termination);
            int IndRedundGVal = GetDollars(LumpA, Redundancy);
            if (IndTerminationGVal > 0)
            {
                LumpSumA = new LumpSumA(IndTerminationGVal);
                LumpSumAType = new LumpSumAType("T");
            }
            if (IndRedundGVal > 0)
            {
                LumpSumA = new LumpSumA(IndRedundGVal);
                LumpSumAType = new LumpSumAType("R");
            }
            // The three accrual periods are summed into one Lump Sum E amount and clamped like the
            // other totals.
            LumpSumE = new LumpSumE(
                GetDollars(LumpE, AccruedOneYearBack) +
                GetDollars(LumpE, AccruedTwoYearBack) +
                GetDollars(LumpE, AccruedPreviously));
            if (LumpSumE.Value > MaxAmount)
                LumpSumE = new LumpSumE(MaxAmount);

            WorkplaceGiving = new WorkplaceGiving(
                GetDollars(WkGv1, WkGv1Desc) +
                GetDollars(WkGv2, WkGv2Desc) +
                GetDollars(WkGv3, WkGv3Desc));
            if (WorkplaceGiving.Value > MaxAmount)
                WorkplaceGiving = new WorkplaceGiving(MaxAmount);

            UnionFees = new UnionFees(
                GetDollars(Ded1, Ded1Desc) +
                GetDollars(Ded2, Ded2Desc));
            if (UnionFees.Value > MaxAmount)
                UnionFees = new UnionFees(MaxAmount);

            // The tax table id picks the income type through the caller's delegate.
            IncomeType = lookupIncomeType(employeePayrollDetails.TaxTableId);
            Tfn = new Tfn(employeePayrollDetails.TaxFileNumber);
            DateOfBirth = new DateOfBirth(employeePayrollDetails.DateOfBirth);
            StreetAddress1 = new StreetAddress1(LineHelper.FilterAddress(lines.Line1));
            StreetAddress2 = new StreetAddress2(LineHelper.FilterAddress(lines.Line2));
            Suburb = new Suburb(LineHelper.FilterAddress(cardItem.CardAddresses[1].City));
            State = new AddressState(LineHelper.FilterAddress(cardItem.CardAddresses[1].State));
            Country = new Country(LineHelper.FilterAddress(cardItem.CardAddresses[1].Country));
            Postcode = new Postcode(LineHelper.FilterAddress(cardItem.CardAddresses[1].PostalCode));
            // A missing start date falls back to the payroll year start, and a missing termination
            // date to the year end; the renderer narrows both against the year bounds again.
            StartDate = new StartDate(employeePayrollDetails.StartDate.HasValue ? employeePayrollDetails.StartDate.Value : PayrollYearStartDate.Value);
            EndDate = new EndDate(employeePayrollDetails.TerminationDate.HasValue ? employeePayrollDetails.TerminationDate.Value : PayrollYearEndDate.Value);
            // "O" marks an original submission; every other summary is written as "A".
            AmendmentIndicator = new AmendmentIndicator(employeePaymentSummary.IsOriginalSubmission ? "O" : "A");

            // The one-argument calls use the default empty description.
            TotalTax = new TotalTaxWithheld(GetDollars("Total Tax Withheld"));

            Gross = new Gross(GetDollars("Gross Payments"));
            LumpSumB = new LumpSumB(GetDollars("Lump Sum Payments B"));
            LumpSumD = new LumpSumD(GetDollars("Lump Sum Payments D"));
            CommunityDevelopmentEmploymentProject = new CommunityDevelopmentEmploymentProject(GetDollars("CDEP Salary or Wages"));
            ReportableFringeBenefitAmount = new ReportableFringeBenefitAmount(GetDollars("Reportable Fringe Benefit"));
            // This lookup passes a null description instead of the empty default used elsewhere.
            ExemptReportableFringeBenefitAmount = new ExemptReportableFringeBenefitAmount(GetDollars("Exempt Reportable Fringe Benefit", null));
            ReportableEmployerSuperContributions = new ReportableEmployerSuperContributions(GetDollars("Reportable Superannuation"));
            ExemptForeignIncome = new ExemptForeignIncome(GetDollars("Exempt Foreign Income"));
            // Must stay after the exempt and reportable fringe benefit amounts are assigned, since
            // both derived fields read them.
            FringeBenefitAmount = new FringeBenefitAmount(ChooseFringeBenefitAmount(ExemptReportableFringeBenefitAmount, ReportableFringeBenefitAmount));
            FringeBenefitIndicator = GetFringeBenefitIndicator(ExemptReportableFringeBenefitAmount, ReportableFringeBenefitAmount);
        }

        /// <summary>
        /// Unwraps both amounts and lets PayrollUtility decide the indicator from the exempt and
        /// reportable values.
        /// </summary>
        private static FringeBenefitIndicator GetFringeBenefitIndicator(ExemptReportableFringeBenefitAmount exemptAmount, ReportableFringeBenefitAmount otherAmount)
        {
            return PayrollUtility.GetIndicator(exemptAmount.Value, otherAmount.Value);
        }

        /// <summary>
        /// Unwraps both amounts and lets PayrollUtility choose which value is reported as the
        /// fringe benefit amount.
        /// </summary>
        public static int ChooseFringeBenefitAmount(ExemptReportableFringeBenefitAmount exemptAmount, ReportableFringeBenefitAmount otherAmount)
        {
            return PayrollUtility.ChooseFringeBenefitAmount(exemptAmount.Value, otherAmount.Value);
        }

        /// <summary>
        /// Returns the dollars of the first summary line that matches the looked-up field. The
        /// default empty description is the one the allowance-style fields use.
        /// </summary>
        public int GetDollars(string name, string generatedName = "")
        {
            // Uses the summary lines and lookup delegate captured by the full constructor.
            return LineHelper.GetDollars(_employeePaymentSummaryFields, GetReportablePaymentSummaryField(name, generatedName));
        }

        /// <summary>
        /// Forwards the stored delegate to the static overload.
        /// </summary>
        private IReportablePaymentSummaryField GetReportablePaymentSummaryField(string name, string generatedDescription)
        {
            return GetReportablePaymentSummaryField(_lookupReportablePaymentSummaryField, name, generatedDescription);
        }

        /// <summary>
        /// Just invokes the given delegate, so other code can resolve a field with its own lookup
        /// without an IndividualLine.
        /// </summary>
        public static IReportablePaymentSummaryField GetReportablePaymentSummaryField(Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField, string name, string generatedDescription)
        {
            return lookupReportablePaymentSummaryField(name, generatedDescription);
        }

        public override string ToPsarFormat()
        {
            // The text is built fresh on each call from this line's fields.
            return new IndividualLineRenderer(this).ToString();
        }
    }
}
