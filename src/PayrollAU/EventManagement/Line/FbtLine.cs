/*
 * Gathers the values of a fringe benefit record for one payment summary into typed public fields,
 * and ToPsarFormat hands the object to FbtLineRenderer, which produces the text. The constructor
 * first resolves payroll details from the summary, then the employee card from those details, and
 * fills the name, address, date and amount fields from both. Start and end dates fall back to the
 * payroll year bounds when the employee has none. The only amount read is the reportable fringe
 * benefit, taken from the summary lines through the supplied field lookup.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Businesslayer.Services.PayrollAU.Builders;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Types;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    public class FbtLine : PsarLine
    {
        /// <summary>
        /// Public so that FbtLineRenderer can copy them; the full constructor sets these fields.
        /// </summary>
        public readonly IncomeType IncomeType;
        public readonly Tfn Tfn;
        public readonly DateOfBirth DateOfBirth;
        public readonly Surname Surname;
        public readonly FirstGivenName FirstGivenName;
        public readonly SecondGivenName SecondGivenName;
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
        public readonly AmendmentIndicator AmendmentIndicator;
        public readonly FringeBenefitAmount FringeBenefitAmount;
        /// <summary>
        /// Kept only for GetDollars, which reads this lookup together with the summary lines.
        /// </summary>
        private readonly Func<string, string, IReportablePaymentSummaryField> _lookupReportablePaymentSummaryField;

        private readonly IList<IReportableEmployeePaymentSummaryField> _employeePaymentSummaryFields;

        /// <summary>
        /// Leaves every field at its default null value.
        /// </summary>
        public FbtLine() { }

        public FbtLine(
            IEmployeePaymentSummary employeePaymentSummary,
            int payrollYear, 
            Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails, 
            Func<int, LookupContext.CardItem> lookupCardItem, 
            Func<int?, IncomeType> lookupIncomeType, 
            Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField)
        {
            // These two fields must be assigned before GetDollars runs at the end of the
            // constructor, because it reads both.
            _lookupReportablePaymentSummaryField = lookupReportablePaymentSummaryField;
            _employeePaymentSummaryFields = employeePaymentSummary.Lines;

            // The card is found through the EmployeeId of these payroll details, so the two
            // lookups have to run in this order.
            var employeePayrollDetails = lookupEmployeePayrollDetails(employeePaymentSummary.EmployeePayrollDetailsId);

            var employee = lookupCardItem(employeePayrollDetails.EmployeeId);

            // For a company card only Surname is set, from the company name, and the given-name
            // fields are not assigned.
            if (employee.IsIndividual)
            {
                Surname = new Surname((LineHelper.FilterIndividualName(employee.Name)));
                FirstGivenName = (new FirstGivenName(LineHelper.FilterIndividualName(employee.Name2.FirstGivenName())));
                SecondGivenName = (new SecondGivenName(LineHelper.FilterIndividualName(employee.Name2.SecondGivenName())));
            }
            else
            {
                Surname = (new Surname(LineHelper.FilterIndividualName(employee.CompanyName)));
            }

            // Address parts come from entry 1 of CardAddresses, and AddressLinesUtility splits its
            // street into two lines.
            var addressLinesBlock = AddressLinesUtility.GetAddressLinesBlock(employee.CardAddresses[1].Street);

            PayrollYearStartDate = (new PayrollYearStartDate(payrollYear.PayrollYearStartDate()));
            PayrollYearEndDate = (new PayrollYearEndDate(payrollYear.PayrollYearEndDate()));

            IncomeType = lookupIncomeType(employeePayrollDetails.TaxTableId);
            Tfn = (new Tfn(employeePayrollDetails.TaxFileNumber));
            DateOfBirth = (new DateOfBirth(employeePayrollDetails.DateOfBirth));
            StreetAddress1 = (new StreetAddress1(LineHelper.FilterAddress(addressLinesBlock.Line1)));
            StreetAddress2 = (new StreetAddress2(LineHelper.FilterAddress(addressLinesBlock.Line2)));
            Suburb = (new Suburb(LineHelper.FilterAddress(employee.CardAddresses[1].City)));
            State = (new AddressState(LineHelper.FilterAddress(employee.CardAddresses[1].State)));
            Country = (new Country(LineHelper.FilterAddress(employee.CardAddresses[1].Country)));
            Postcode = (new Postcode(LineHelper.FilterAddress(employee.CardAddresses[1].PostalCode)));
            // Without a recorded start date the payroll year start is used, and without a
            // termination date the payroll year end is used, so both dates always get a value.
            StartDate = (new StartDate(employeePayrollDetails.StartDate.HasValue ? (DateTime)employeePayrollDetails.StartDate : PayrollYearStartDate.Value));
            EndDate = (new EndDate(employeePayrollDetails.TerminationDate.HasValue ? (DateTime)employeePayrollDetails.TerminationDate : PayrollYearEndDate.Value));
            AmendmentIndicator = (new AmendmentIndicator(employeePaymentSummary.IsOriginalSubmission ? "O" : "A"));

            // The dollars are first wrapped as a ReportableFringeBenefitAmount, and its Value is
            // then stored as the FringeBenefitAmount the renderer writes.
            var fringeBenefitAmount = new ReportableFringeBenefitAmount(GetDollars("Reportable Fringe Benefit"));
            FringeBenefitAmount = new FringeBenefitAmount(fringeBenefitAmount.Value);
        }

        /// <summary>
        /// Resolves a reportable field by name, then reads its dollars from this summary's lines.
        /// </summary>
        private int GetDollars(string name, string generatedName = "")
        {
            var field = GetReportablePaymentSummaryField(name, generatedName);
            return LineHelper.GetDollars(_employeePaymentSummaryFields, field);
        }

        private IReportablePaymentSummaryField GetReportablePaymentSummaryField(string name, string generatedDescription)
        {
            // Field resolution is delegated to IndividualLine.GetReportablePaymentSummaryField,
            // using the lookup passed to the constructor.
            return IndividualLine.GetReportablePaymentSummaryField(_lookupReportablePaymentSummaryField, name, generatedDescription);
        }

        public override string ToPsarFormat()
        {
            // A new renderer is built on each call from the current public fields.
            return new FbtLineRenderer(this).ToString();
        }
    }
}
