/*
 * Checks pay runs built from employee payment templates. A run with one template is executed into
 * a stored pay that splits its net pay across two bank allocations. A template can be previewed as
 * a journal without saving a pay, a run with no templates is refused, and a repeated employment
 * classification description is refused. The pay-run tests start from NewPayRun, which saves a run
 * with a fixed payment date and pay period; the pays it produces take their dates from these.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class PayRunServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayRunServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
            _file.PreparePayroll();
        }

        private T Service<T>() where T : class => _file.Service<T>();

        /// <summary>
        /// The run is inserted so that templates can reference its id. Its payment date becomes the
        /// pay's date, and its period start becomes the wages line's start date.
        /// </summary>
        private IPayRun NewPayRun()
        {
            var payRuns = Service<IPayRunService>();
            var payRun = payRuns.GetNewItem();
            payRun.PaymentDate = new DateTime(2026, 7, 17);
            payRun.PayPeriodStart = new DateTime(2026, 7, 11);
            payRun.PayPeriodEnd = new DateTime(2026, 7, 17);
            return payRuns.InsertItem(payRun);
        }

        [Fact]
        public void RunningAPay_MakesAPayFromEachTemplate_SplitsTheNetPayBetweenTheBankAccounts_AndRemovesTheTemplates()
        {
            var employeeId = _file.NewEmployee("Okafor");
            var payRun = NewPayRun();
            var templates = Service<IEmployeePaymentTemplateService>();
            var template = templates.GetNewItem();
            template.EmployeeId = employeeId;
            template.PayRunId = payRun.Id;
            template.PaymentMethod = PaymentMethodEmployee.Bank;
            template.Memo = "Pay Okafor";
            var wages = templates.GetNewHourlyWagesLine();
            wages.HourlyWagesPayrollCategoryId = _file.HourlyWages();
            wages.AccountId = _file.WagesExpense();
            wages.Hours = 40m;
            wages.Amount.Value = 1200m;
            template.Lines.Add(wages);
            var tax = templates.GetNewTaxLine();
            tax.TaxPayrollCategoryId = Service<ITaxPayrollCategoryService>().Category("PAYG Withholding");
            tax.AccountId = _file.WithholdingPayable();
            tax.Amount.Value = 200m;
            template.Lines.Add(tax);
            // The allocation keys fix their order. The first takes 30% of the net pay, and the
            // second, given amount 0, is expected to receive what remains.
            template.EmployeePaymentTemplateAllocations.Add(1, templates.GetNewEmployeePaymentTemplateAllocation(30m, AllocationType.Percentage, new BankingDetails { AccountName = "Savings" }));
            template.EmployeePaymentTemplateAllocations.Add(2, templates.GetNewEmployeePaymentTemplateAllocation(0m, AllocationType.Amount, new BankingDetails { AccountName = "Everyday" }));
            templates.InsertItem(template);

            var pays = Service<IPayRunService>().ExecutePayRunFromTemplates(payRun.Id, new int[0]).ToList();

            var pay = Service<IEmployeePaymentEventService>().GetItemById(pays.Single().Id);
            Assert.Equal(employeeId, pay.CardId);
            Assert.Equal(_file.Bank(), pay.AccountId);
            Assert.Equal(new DateTime(2026, 7, 17), pay.DateOccurred);
            // Net pay is wages less tax: 1200 - 200 = 1000. It is split as 30% of 1000 = 300, and
            // the remaining 700 goes to the second allocation.
            Assert.Equal(1000m, pay.Amount.Value);
            Assert.Equal(new[] { 300m, 700m }, pay.EmployeePaymentEventAllocations.OrderBy(a => a.Key).Select(a => a.Value.CalculatedAmount));
            Assert.Equal("Savings", pay.EmployeePaymentEventAllocations[1].BankingDetails.AccountName);
            Assert.Equal(new DateTime(2026, 7, 11), pay.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>().Single().StartDate);
            // Running the pay removes the run's templates, so none with this run's id are left.
            Assert.DoesNotContain(templates.GetAllItems(), t => t.PayRunId == payRun.Id);
        }

        [Fact]
        public void PreviewingATemplate_ShowsThePaysJournal_WithoutSavingIt()
        {
            var payRun = NewPayRun();
            var templates = Service<IEmployeePaymentTemplateService>();
            var template = templates.GetNewItem();
            template.EmployeeId = _file.NewEmployee("Mensah");
            template.PayRunId = payRun.Id;
            template.PaymentMethod = PaymentMethodEmployee.Cheque;
            var wages = templates.GetNewHourlyWagesLine();
            wages.HourlyWagesPayrollCategoryId = _file.HourlyWages();
            wages.AccountId = _file.WagesExpense();
            wages.Amount.Value = 500m;
            template.Lines.Add(wages);
            // The stored template is read back by id before previewing, so the preview works from
            // saved data.
            template = templates.InsertItem(template);

            var journal = templates.PreviewEventFromTemplate(templates.GetItemById(template.Id)).Single();

            // A cheque pay of 500 with no tax lines gives a journal that credits the bank 500 and
            // debits wages expense 500.
            Assert.Equal(500m, journal.JournalLines.Single(l => l.AccountId == _file.Bank() && l.IsCredit).Amount.Value);
            Assert.Equal(500m, journal.JournalLines.Single(l => l.AccountId == _file.WagesExpense() && !l.IsCredit).Amount.Value);
            // No pay for this employee exists afterwards, showing that the preview posted nothing.
            Assert.Empty(Service<IEmployeePaymentEventService>().GetAllItems().Where(p => p.CardId == template.EmployeeId));
        }

        [Fact]
        public void RunningAPayWithoutTemplates_IsRefused()
        {
            var payRun = NewPayRun();

            var refused = Assert.Throws<HuxleyValidationException>(() => Service<IPayRunService>().ExecutePayRunFromTemplates(payRun.Id, new int[0]));

            // EmptyRequest must be the only validation result, raised because the run has no
            // templates.
            Assert.Equal(ValidationCodes.EmptyRequest, refused.Results.Single().Code);
        }

        [Fact]
        public void AnEmploymentClassificationNamedLikeAnother_IsRefused()
        {
            var classifications = Service<IEmploymentClassificationService>();
            var duplicate = classifications.GetNewItem();
            // This all-lowercase description is expected to clash with a classification already in
            // the company file. Single requires that clash to be the only result.
            duplicate.Description = "construction worker level 2 (cw2)";

            var refused = Assert.Throws<HuxleyValidationException>(() => classifications.InsertItem(duplicate));

            Assert.Equal(ValidationCodes.EmploymentClassificationDescriptionLinkedAlreadyExists, refused.Results.Single().Code);
        }
    }
}
