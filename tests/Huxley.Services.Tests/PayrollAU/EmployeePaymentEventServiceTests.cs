/*
 * Drives pays through the Australian payroll payment event service. Each test builds a pay for a
 * new employee with the company file's helpers, then checks what saving it produced: the net
 * amount, the posted journal, payroll category registers, leave accruals and carry-over, timesheet
 * hours paid, and reversals. Withholding comes from a tax table loaded in the test. WeeklyTax
 * applies the same band arithmetic, so the expected tax is derived from the table rather than
 * written in by hand. Accounts and categories are looked up by name on the shared company file
 * each time they are needed.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class EmployeePaymentEventServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        /// <summary>
        /// Each account property looks the account up by name and type on every read rather than
        /// storing an Id.
        /// </summary>
        private int BankAccount => _file.Bank();
        private int WagesAccount => _file.WagesExpense();
        private int WithholdingAccount => _file.WithholdingPayable();
        private int DeductionsAccount => _file.Account("Union Fees Payable", AccountType.Liability);
        private int SuperPayableAccount => _file.Account("Superannuation Payable", AccountType.Liability);
        private int SuperExpenseAccount => _file.Account("Superannuation Expense", AccountType.Expense);

        private int AnnualLeave => Service<IEntitlementPayrollCategoryService>().Category("Annual leave Full time hourly");

        private readonly TestCompanyFile _file;

        public EmployeePaymentEventServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
            // xUnit creates a new instance of the class for every test while the company file
            // object is shared, so PreparePayroll runs before each test against the same file.
            _file.PreparePayroll();
        }

        private T Service<T>() where T : class => _file.Service<T>();

        private IEmployeePaymentEventService Pays => Service<IEmployeePaymentEventService>();

        /// <summary>The weekly tax of the scale: the band's rate times the earnings less its amount, to the dollar.</summary>
        private decimal WeeklyTax(string scale, decimal earnings)
        {
            // Bands are treated as LowEnd inclusive and HighEnd exclusive. Single throws when no
            // band, or more than one band, covers the earnings.
            var band = Service<ITaxTableService>().GetTaxTableByDescription(scale).TaxLines.Single(l => l.LowEnd <= earnings && earnings < l.HighEnd);
            // For 1000 against the table loaded below: 0.19 × 1000 − 68.3462 = 121.6538, which
            // rounds away from zero to 122.
            return Math.Round(band.TaxRate * earnings - band.TaxAmount, MidpointRounding.AwayFromZero);
        }

        [Fact]
        public void PayingAnEmployee_WithholdsTaxFromTheTaxTables_AndPostsTheNetPayFromTheBank()
        {
            // The one scale has two bands: no tax below 361, and 19 % less 68.3462 from 361 on.
            Service<ITaxTableService>().LoadTaxTable("<TaxTableFile><TaxTableData RevisionDate=\"2026-07-01\" Version=\"1\" MinProductVersion=\"1.0\">"
                + "<TaxScale Description=\"Tax Free Threshold\"><Band LowEnd=\"0\" HighEnd=\"361\" Rate=\"0\" Amount=\"0\"/>"
                + "<Band LowEnd=\"361\" HighEnd=\"999999\" Rate=\"0.19\" Amount=\"68.3462\"/></TaxScale></TaxTableData></TaxTableFile>");
            var employeeId = _file.NewEmployee("Nguyen");
            // The tax is worked out before the pay is built and is passed to NewPay, so the pay
            // and the assertions use the same figure.
            var tax = WeeklyTax("Tax Free Threshold", 1000m);
            var pay = _file.NewPay(employeeId, 1000m, tax);
            var union = Pays.GetNewDeductionLine();
            union.DeductionPayrollCategoryId = Service<IDeductionPayrollCategoryService>().Category("Union Fee");
            union.AccountId = DeductionsAccount;
            union.Amount.Value = 20m;
            pay.Lines.Add(union);
            // The superannuation line credits the payable account and debits the expense account
            // for the same 115, so it takes nothing from the employee's net pay.
            var super = Pays.GetNewSuperannuationExpenseLine();
            super.SuperannuationExpensePayrollCategoryId = Service<ISuperannuationExpensePayrollCategoryService>().Category("Superannuation Guarantee");
            super.AccountId = SuperPayableAccount;
            super.ExpenseAccountId = SuperExpenseAccount;
            super.Amount.Value = 115m;
            pay.Lines.Add(super);
            var leave = Pays.GetNewEntitlementLine();
            leave.EntitlementPayrollCategoryId = AnnualLeave;
            leave.Hours = 2.92m;
            pay.Lines.Add(leave);

            // Everything asserted below must result from this single insert.
            var saved = Pays.InsertItem(pay);

            Assert.Equal(122m, tax);
            var read = Pays.GetItemById(saved.Id);
            // Net pay is gross less tax less the union deduction: 1000 − 122 − 20 = 858. The 115
            // super is not deducted.
            Assert.Equal(1000m - 122m - 20m, read.Amount.Value);
            Assert.Equal("Nguyen", read.CardLastName);
            Assert.Equal(5, read.Lines.Count);
            var journal = Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            // Sums every journal line on the account, with debits positive and credits negative,
            // so each assertion is that account's net movement.
            decimal Posted(int account) => journal.JournalLines.Where(l => l.AccountId == account).Sum(l => l.IsCredit ? -l.Amount.Value : l.Amount.Value);
            // Debits of 1000 wages and 115 super expense match credits of 858 bank, 122
            // withholding, 20 union and 115 super payable, making 1115 on each side.
            Assert.Equal(-858m, Posted(BankAccount));
            Assert.Equal(1000m, Posted(WagesAccount));
            Assert.Equal(-122m, Posted(WithholdingAccount));
            Assert.Equal(-20m, Posted(DeductionsAccount));
            Assert.Equal(-115m, Posted(SuperPayableAccount));
            Assert.Equal(115m, Posted(SuperExpenseAccount));

            var details = Service<IEmployeePayrollDetailsService>().GetEmployeePayrollDetailsByEmployee(employeeId);
            // The year-based register lookup is called through the ISAPI interface, hence the
            // cast. 2027 is the payroll year in which these registers must show the pay.
            var registers = ((ISAPIEmployeePayrollCategoryRegistersService)Service<IEmployeePayrollCategoryRegistersService>())
                .GetRegistersByEmployeePayrollDetailsAndYear(details.Id, 2027);
            // ElementAt(0) is the category's first register, which must carry the whole 1000 of
            // wages. Below, the same register must carry the 2.92 leave hours.
            Assert.Equal(1000m, registers.Single(r => r.PayrollCategoryId == _file.HourlyWages()).Registers.ElementAt(0).Value.Value);
            Assert.Equal(2.92m, registers.Single(r => r.PayrollCategoryId == AnnualLeave).Registers.ElementAt(0).Value.Value);
            // The leave line must have created a 2027 accrual record for the annual leave
            // category.
            Assert.Equal(AnnualLeave, details.EntitlementAccruals.Single(a => a.PayrollYear == 2027).EntitlementPayrollCategoryId);
        }

        [Fact]
        public void APayOfTheYearBefore_CarriesEachOfItsLeaveLinesOverIntoThisYear()
        {
            var employeeId = _file.NewEmployee("Okafor");
            var pay = _file.NewPay(employeeId, 700m, 60m);
            var leave = Pays.GetNewEntitlementLine();
            leave.EntitlementPayrollCategoryId = AnnualLeave;
            leave.Hours = 2.92m;
            pay.Lines.Add(leave);
            Pays.InsertItem(pay);
            var earlier = _file.NewPay(employeeId, 700m, 60m);
            // Dating this pay and its period in June 2026 puts it in the year before 2027, which
            // is the year the carry-over is read for.
            earlier.DateOccurred = new DateTime(2026, 6, 12);
            earlier.PayPeriodStart = new DateTime(2026, 6, 6);
            earlier.PayPeriodEnd = new DateTime(2026, 6, 12);
            // Two leave lines of 1.46 hours each: a carry-over of 2.92 needs both lines counted,
            // while counting only one would give 1.46.
            foreach (var hours in new[] { 1.46m, 1.46m })
            {
                leave = Pays.GetNewEntitlementLine();
                leave.EntitlementPayrollCategoryId = AnnualLeave;
                leave.Hours = hours;
                earlier.Lines.Add(leave);
            }

            Pays.InsertItem(earlier);

            var details = Service<IEmployeePayrollDetailsService>().GetEmployeePayrollDetailsByEmployee(employeeId);
            Assert.Equal(2.92m, details.EntitlementAccruals.Single(a => a.PayrollYear == 2027 && a.EntitlementPayrollCategoryId == AnnualLeave).CarryOver);
        }

        [Fact]
        public void PayingTimesheetHours_ReadsBackItsLines_AndDeletingThePayUnpaysTheHours()
        {
            var timesheets = Service<ITimesheetEntryService>();
            var entry = timesheets.GetNewItem();
            // The employee is created as hourly, and the entry is booked against the hourly wages
            // category.
            entry.EmployeeId = _file.NewEmployee("Wiremu", hourly: true);
            entry.HourlyWagesPayrollCategoryId = _file.HourlyWages();
            entry.Date = new DateTime(2026, 7, 6);
            entry.Hours = 7.5m;
            entry = timesheets.InsertItem(entry);
            var payments = Service<ITimeSheetEntryTransactionService>();
            var payment = payments.GetNewItem();
            payment.Date = new DateTime(2026, 7, 10);
            var line = payments.GetNewTimeSheetEntryTransactionLine();
            line.TimeSheetEntryId = entry.Id;
            line.HoursPaid = 7.5m;
            payment.Lines.Add(line);
            payment = payments.InsertItem(payment);

            // Saving the payment must write the paid hours back onto the timesheet entry, as well
            // as keep them on the payment's own line.
            Assert.Equal(7.5m, timesheets.GetItemById(entry.Id).HoursPaid);
            Assert.Equal(7.5m, payments.GetItemById(payment.Id).Lines.Single().HoursPaid);
            ((IDeletingService)payments).DeleteItem(payment.Id);
            Assert.Equal(0m, timesheets.GetItemById(entry.Id).HoursPaid);
        }

        [Fact]
        public void ReversingAPay_PaysItBack_TakesItOffTheRegisters_AndRecordsTheReversalsPayEvent()
        {
            var sequences = Service<ISAPIIdentifierSequenceService>();
            // The sequence gives employee reversals an "ER" prefix and a three-digit number, up to
            // 999.
            var sequence = sequences.GetNewIdentifierSequence();
            sequence.SequenceType = IdentifierSequenceEventType.EmployeeReversal;
            sequence.Prefix = "ER";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            sequences.InsertItem(sequence);
            var employeeId = _file.NewEmployee("Haddad");
            var saved = Pays.InsertItem(_file.NewPay(employeeId, 700m, 60m));

            var reversal = Pays.GetReversal(Pays.GetItemById(saved.Id));
            // Clearing EventId leaves the number to the sequence, which must hand out ER001 for
            // this first reversal.
            reversal.EventId = null;
            reversal = Pays.InsertItem(reversal);

            Assert.Equal("ER001", reversal.EventId);
            Assert.Equal(saved.Id, reversal.ReversedEmployeePaymentEventId);
            // The reversal's amount is the original's net of 700 − 60 = 640, negated.
            Assert.Equal(-640m, reversal.Amount.Value);
            var journal = Service<IJournalService>().GetTransactionsByEvent(reversal.Id).Single();
            // The bank nets a debit of 640, which puts back what the original pay took from it.
            Assert.Equal(640m, journal.JournalLines.Where(l => l.AccountId == BankAccount).Sum(l => l.IsCredit ? -l.Amount.Value : l.Amount.Value));
            var details = Service<IEmployeePayrollDetailsService>().GetEmployeePayrollDetailsByEmployee(employeeId);
            var registers = ((ISAPIEmployeePayrollCategoryRegistersService)Service<IEmployeePayrollCategoryRegistersService>())
                .GetRegistersByEmployeePayrollDetailsAndYear(details.Id, 2027);
            // The original and the reversal cancel in the hourly wages register, so its 2027
            // values sum to 0.
            Assert.Equal(0m, registers.Single(r => r.PayrollCategoryId == _file.HourlyWages()).Registers.Sum(r => r.Value.Value));
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                // The pay event row is checked by querying its table through the data context. The
                // reversal must have its own row, with event type "Created".
                Assert.Equal("Created", uow.GetTable<EmployeePayEvent>().Single(p => p.EmployeePaymentEventId == reversal.Id).EventType);
            }
        }
    }
}
