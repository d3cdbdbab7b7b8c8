/*
 * Exercises payment summaries for an employee. It builds a reporting template whose two standard
 * fields point at a wages category and a tax category, then a specification and a payroll session
 * on top of it. It then records yearly register amounts and checks the amounts the service
 * generates, the summaries a session lists and the validation of nameable fields. In each test
 * NewSession must run before AddRegister, since it fills the two category-id fields that the tests
 * pass to AddRegister. All objects are created through services on the fixture's company file, and
 * that file is shared by every test in the class.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class EmployeePaymentSummaryServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private const int PayrollYear = 2027;
        private readonly TestCompanyFile _file;

        public EmployeePaymentSummaryServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
            // xUnit builds a new instance of this class for each test, so this preparation runs
            // before every test against the one shared company file.
            _file.PreparePayroll();
        }

        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// Set by NewSession and read by the tests' AddRegister calls. They stay 0 until NewSession
        /// has run.
        /// </summary>
        private int _wagesId;
        private int _taxId;

        /// <summary>A session whose template reports gross payments (a wages category) and tax withheld (a tax category).</summary>
        private IPaymentSummarySession NewSession()
        {
            _wagesId = _file.HourlyWages();
            _taxId = Service<ITaxPayrollCategoryService>().Category("PAYG Withholding");

            var templates = Service<IElectronicReportingSpecificationDataTemplateService>();
            var template = templates.GetNewItem();
            // The tests expect the generated lines in this order: wages first, then tax.
            foreach (var (name, categoryId, kind) in new[]
                     {
                         ("Gross Payments", _wagesId, StandardPaymentSummaryFieldPayrollCategoryType.WagesEmpExpTypeB0),
                         ("Total Tax Withheld", _taxId, StandardPaymentSummaryFieldPayrollCategoryType.WHTExpI)
                     })
            {
                var field = templates.GetNewStandardPaymentSummaryField(name, name);
                var related = templates.GetNewStandardPaymentSummaryFieldPayrollCategoryRef();
                related.PayrollCategoryId = categoryId;
                related.PayrollCategoryTypeEnum = kind;
                field.RelatedPayrollCategories.Add(related);
                template.Lines.Add(field);
            }
            template = templates.InsertItem(template);

            var specifications = Service<IElectronicReportingSpecificationService>();
            var specification = specifications.GetNewItem();
            specification.ElectronicReportingSpecificationDataTemplateId = template.Id;
            specification.Version = "12.0";
            specification.EffectiveDate = new DateTime(2026, 7, 1);
            // The returned specification carries the stored id that the session must reference.
            specification = specifications.InsertItem(specification);

            var sessions = Service<IPaymentSummarySessionService>();
            var session = sessions.GetNewItem();
            session.PayrollYear = PayrollYear;
            session.ElectronicReportingSpecificationId = specification.Id;
            return sessions.InsertItem(session);
        }

        private int NewEmployeeDetails(string lastName) => Service<IEmployeePayrollDetailsService>().GetEmployeePayrollDetailsByEmployee(_file.NewEmployee(lastName)).Id;

        /// <summary>
        /// Each call inserts a new register rather than adding to an existing one, so a second call
        /// for the same category adds a second row of activity for the year. The recalculation in
        /// the first test relies on both rows being summed.
        /// </summary>
        private void AddRegister(int employeePayrollDetailsId, int categoryId, PayrollCategoryType type, decimal amount)
        {
            var registers = Service<IEmployeePayrollCategoryRegistersService>();
            var register = registers.GetNewItem();
            register.EmployeePayrollDetailsId = employeePayrollDetailsId;
            register.PayrollCategoryId = categoryId;
            register.PayrollCategoryType = type;
            register.Year = PayrollYear;
            ((ISAPIDecimalRegister)register.Registers.ElementAt(3)).AddActivity(amount);
            registers.InsertItem(register);
        }

        [Fact]
        public void GeneratedAmounts_AreTheWholeDollarsOfThePayHistory_AndKeepTheOverride()
        {
            var session = NewSession();
            var employee = NewEmployeeDetails("Kowalski");
            AddRegister(employee, _wagesId, PayrollCategoryType.Wage, 51234.56m);
            AddRegister(employee, _taxId, PayrollCategoryType.Tax, 12000.40m);

            var service = Service<IEmployeePaymentSummaryService>();
            var summary = service.GetNewItem();
            summary.EmployeePayrollDetailsId = employee;
            summary.PaymentSummarySessionId = session.Id;
            // Generated amounts are worked out against the saved summary, so it is inserted first
            // to get an id.
            summary = service.InsertItem(summary);

            var calculated = service.CalculateGeneratedAmounts(session.Id, summary.Id);
            // Amounts are cut to whole dollars: 51234.56 gives 51234 and 12000.40 gives 12000.
            // With no override, the reported amount equals the generated one.
            Assert.Equal(new[] { 51234m, 12000m }, calculated.Lines.Select(l => l.GeneratedAmount));
            Assert.Equal(new[] { 51234m, 12000m }, calculated.Lines.Select(l => l.Amount));
            service.UpdateItem(calculated);

            // An amount the employer changed keeps its difference when the amounts are worked out again.
            var read = service.GetItemById(summary.Id);
            read.Lines.OrderBy(l => l.ReportablePaymentSummaryFieldId).First().Amount += 100m;
            service.UpdateItem(read);
            AddRegister(employee, _wagesId, PayrollCategoryType.Wage, 1000m);
            // Worked case: the wages total becomes 51234.56 + 1000 = 52234.56, so the generated
            // amount is 52234. The earlier edit put Amount 100 above the generated figure, and
            // that difference is kept, giving 52334.
            Assert.Equal(52334m, service.CalculateGeneratedAmounts(session.Id, summary.Id).Lines.First().Amount);
        }

        [Fact]
        public void TheSessionsSummaries_IncludeEmployeesPaidInTheYearWithoutOne()
        {
            var session = NewSession();
            var withSummary = NewEmployeeDetails("Lindqvist");
            var withoutSummary = NewEmployeeDetails("Mensah");
            AddRegister(withSummary, _wagesId, PayrollCategoryType.Wage, 800m);
            AddRegister(withoutSummary, _wagesId, PayrollCategoryType.Wage, 900m);
            var service = Service<IEmployeePaymentSummaryService>();
            var summary = service.GetNewItem();
            summary.EmployeePayrollDetailsId = withSummary;
            summary.PaymentSummarySessionId = session.Id;
            service.InsertItem(summary);

            // Both employees have wages in the year, but only one has a saved summary. The other
            // is listed as an unsaved summary, recognised by its id of 0.
            var all = service.GetEmployeePaymentSummaries(session.Id).ToList();
            Assert.Contains(all, s => s.EmployeePayrollDetailsId == withSummary && s.Id != 0);
            Assert.Contains(all, s => s.EmployeePayrollDetailsId == withoutSummary && s.Id == 0);
            Assert.True(service.AreEmployeePaymentSummariesForSession(session.Id));
        }
    
        [Fact]
        public void AnAmountOnAFieldTheEmployerNames_NeedsADescription()
        {
            var session = NewSession();
            var templates = Service<IElectronicReportingSpecificationDataTemplateService>();
            var specification = Service<IElectronicReportingSpecificationService>().GetItemById(session.ElectronicReportingSpecificationId);
            var template = templates.GetItemById(specification.ElectronicReportingSpecificationDataTemplateId);
            // A nameable field is added to the session's existing template so that
            // AddDefaultLinesToEmployeePaymentSummary creates a line for it.
            template.Lines.Add(templates.GetNewNameablePaymentSummaryField("Allowance 1", ""));
            template = templates.UpdateItem(template);

            var service = Service<IEmployeePaymentSummaryService>();
            var summary = service.GetNewItem();
            summary.EmployeePayrollDetailsId = 7201;
            summary.PaymentSummarySessionId = session.Id;
            service.AddDefaultLinesToEmployeePaymentSummary(summary, template);
            // The nameable line gets an amount but no description, which the insert must refuse
            // with the description code.
            summary.Lines.OfType<INameableEmployeePaymentSummaryField>().Single().Amount = 300m;

            var refused = Assert.Throws<VALNEVIK.Huxley.API.HuxleyValidationException>(() => service.InsertItem(summary));
            Assert.Contains(refused.ValidationResults, r => r.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.PaySummaryFieldDescriptionExists);
        }
    }
}
