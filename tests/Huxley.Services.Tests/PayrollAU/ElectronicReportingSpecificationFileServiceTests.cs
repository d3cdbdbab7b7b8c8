/*
 * Tests the payroll electronic reporting file builder against the shared company file. One test
 * checks that a file-total line's text is unaffected by building another total line afterwards.
 * The other test builds a full chain through the services: two employees, a data template with
 * payer and contact details, a specification that points at the template, and a session that
 * points at the specification. It then adds one payment summary per employee in that session and
 * checks the text that AddErsFileContent returns for the session. Each record must be inserted
 * before the next one refers to its Id.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class ElectronicReportingSpecificationFileServiceTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// xUnit gives every test in this class the same fixture instance, so records inserted by
        /// one test stay in the company file for later tests.
        /// </summary>
        private readonly TestCompanyFile _file;

        public ElectronicReportingSpecificationFileServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// Inserts the card first because the payroll details take the Id that the insert assigns.
        /// The name, tax file number and birth date given here are what the record assertions look
        /// for.
        /// </summary>
        private IEmployeePayrollDetails NewEmployee(string identifier, string surname, EmploymentType basis)
        {
            var cards = Service<ICardService>();
            var employee = cards.GetNewEmployee();
            employee.Identifier = identifier;
            employee.IsIndividual = true;
            employee.Name = surname;
            employee.Name2 = "Jane Mary";
            employee.PaymentMethod = VALNEVIK.Huxley.API.Entities.PayMethod.Cash;
            var address = cards.GetNewAddress();
            address.Street = "12 Long Street\nUnit 4";
            address.City = "Hobart";
            address.State = "TAS";
            address.PostalCode = "7000";
            employee.Addresses.Add(1, address);
            var card = cards.InsertItem(employee);

            var payrollDetails = Service<IEmployeePayrollDetailsService>();
            var details = payrollDetails.GetNewItem();
            details.EmployeeId = card.Id;
            details.EmploymentBasis = basis;
            // The number is stored with spaces, but the individual record is expected to hold it
            // as the digits 123456782.
            details.TaxFileNumber = "123 456 782";
            details.DateOfBirth = new DateTime(1990, 3, 15);
            return payrollDetails.InsertItem(details);
        }

        [Fact]
        public void AFileTotal_KeepsItsOwnCountWhenAnotherReportIsBuilt()
        {
            // Whatever this total line formats must still hold after the later constructor runs,
            // so its text cannot depend on state that the next TotalLine changes.
            var first = new VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line.TotalLine(10, 2, 1);
            // This instance is never used; it is constructed only so that the first line is
            // formatted after another one exists.
            new VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line.TotalLine(0, 0, 0);

            Assert.StartsWith("628FILE-TOTAL00000019", first.ToPsarFormat());
        }

        [Fact]
        public void TheAnnualReport_HasThePayerAndAnIndividualRecordPerEmployeePaid()
        {
            // Different employment bases are expected to produce different record types: 628DINB
            // for the Individual employee and 628DLVP for the Labour one.
            var details = NewEmployee("EMP100", "Citizen", EmploymentType.Individual);
            var labourHire = NewEmployee("EMP200", "Hirer", EmploymentType.Labour);

            var templates = Service<IElectronicReportingSpecificationDataTemplateService>();
            var template = templates.GetNewItem();
            // The summaries index their lines in this template order: Lines[0] is gross payments
            // and Lines[1] is tax withheld. The record assertion expects the 11000 tax before the
            // 52000 gross.
            template.Lines.Add(templates.GetNewStandardPaymentSummaryField("Gross Payments", ""));
            template.Lines.Add(templates.GetNewStandardPaymentSummaryField("Total Tax Withheld", ""));
            template.CompanyDetails = templates.GetNewCompanyDetails();
            template.CompanyDetails.CompanyName = "Harbour Traders";
            template.CompanyDetails.StreetAddress1 = "1 Wharf Road";
            template.CompanyDetails.City = "Hobart";
            template.CompanyDetails.State = "TAS";
            template.CompanyDetails.Postcode = "7000";
            template.ContactDetails = templates.GetNewCompanyContactDetails();
            template.ContactDetails.Name = "Sam Payer";
            template.ContactDetails.Phone = "0362001234";
            template.ContactDetails.AbnOrWpn = "51824753556";
            template = templates.InsertItem(template);

            var specifications = Service<IElectronicReportingSpecificationService>();
            var specification = specifications.GetNewItem();
            specification.ElectronicReportingSpecificationDataTemplateId = template.Id;
            specification.Version = "12.0";
            // The individual record is expected to carry the period 01072026 to 30062027 for this
            // specification and the 2027 payroll year.
            specification.EffectiveDate = new DateTime(2026, 7, 1);
            specification = specifications.InsertItem(specification);
            var sessions = Service<IPaymentSummarySessionService>();
            var session = sessions.GetNewItem();
            session.PayrollYear = 2027;
            session.ElectronicReportingSpecificationId = specification.Id;
            session = sessions.InsertItem(session);

            var summaries = Service<IEmployeePaymentSummaryService>();
            var summary = summaries.GetNewItem();
            summary.EmployeePayrollDetailsId = details.Id;
            summary.PaymentSummarySessionId = session.Id;
            // This must run before Lines is indexed, because it fills the summary with one line
            // for each template field.
            summaries.AddDefaultLinesToEmployeePaymentSummary(summary, template);
            summary.Lines[0].Amount = 52000m;
            summary.Lines[1].Amount = 11000m;
            summaries.InsertItem(summary);
            var hired = summaries.GetNewItem();
            hired.EmployeePayrollDetailsId = labourHire.Id;
            hired.PaymentSummarySessionId = session.Id;
            summaries.AddDefaultLinesToEmployeePaymentSummary(hired, template);
            // The labour hire summary gets only a gross amount; its tax line keeps whatever
            // default it was given.
            hired.Lines[0].Amount = 8000m;
            summaries.InsertItem(hired);

            var file = Service<IElectronicReportingSpecificationFileService>().AddErsFileContent(session, "Accounts");

            // Although two employees are paid, only the Individual one may produce a 628DINB
            // record.
            Assert.Single(Regex.Matches(file, "628DINB"));
            // Cutting the text at the record's start lets StartsWith check its leading fields.
            // These are the tax file number without spaces, the birth date as ddMMyyyy (15031990)
            // and the surname in upper case.
            var individual = file.Substring(file.IndexOf("628DINB", StringComparison.Ordinal));
            Assert.StartsWith("628DINBS123456782" + "15031990" + "CITIZEN", individual);
            // The two given names are expected as separate fields, with the first one padded with
            // spaces to a fixed width.
            Assert.Contains("JANE           MARY", individual);
            // The street is stored with a newline, but its first line is expected in upper case.
            Assert.Contains("12 LONG STREET", individual);
            Assert.Contains("01072026" + "30062027" + "00011000" + "00052000", individual);
            Assert.Contains("51824753556", file);
            // The labour hire employee has a record of its own, after the individuals.
            Assert.Single(Regex.Matches(file, "628DLVP"));
            // Ordinal IndexOf compares raw characters, so the check only depends on the labour
            // hire record appearing after the individual record.
            Assert.True(file.IndexOf("628DLVP", StringComparison.Ordinal) > file.IndexOf("628DINB", StringComparison.Ordinal));
        }
    }
}
