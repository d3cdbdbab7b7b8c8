/*
 * Checks the payment of payroll liabilities. It covers withheld tax from two pays paid in one
 * payment, the reversal of that payment, the statement text an electronic payment needs, and
 * superannuation paid to the employee's fund. Each check reads the single journal posted for an
 * event and the paid flags on the pays' lines. Identifier sequences are inserted before the
 * reversal and the super payment so that their event ids are numbered from them.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class PayLiabilityEventServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayLiabilityEventServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
            _file.PreparePayroll();
        }

        /// <summary>
        /// Gives the net movement of one account in the event's only journal. Debits count positive
        /// and credits negative, so money paid out of the bank shows as a negative figure. Single
        /// throws if the event posted no journal or more than one.
        /// </summary>
        private decimal Posted(int eventId, int account)
        {
            var journal = _file.Service<IJournalService>().GetTransactionsByEvent(eventId).Single();
            return journal.JournalLines.Where(l => l.AccountId == account).Sum(l => l.IsCredit ? -l.Amount.Value : l.Amount.Value);
        }

        private bool IsTaxPaid(int payId)
        {
            var pay = _file.Service<IEmployeePaymentEventService>().GetItemById(payId);
            return pay.Lines.OfType<ISAPIEmployeePaymentEventTaxLine>().Single().IsLiabilityPaid;
        }

        [Fact]
        public void PayingTheWithheldTax_PaysOffTheTaxLinesOfThePays_AndThosePaysCanNoLongerBeDeleted()
        {
            var withholdingId = _file.Service<ITaxPayrollCategoryService>().Category("PAYG Withholding");
            var pays = _file.Service<IEmployeePaymentEventService>();
            var first = pays.InsertItem(_file.NewPay(_file.NewEmployee("Rossi"), 900m, 90m));
            var second = pays.InsertItem(_file.NewPay(_file.NewEmployee("Tanaka"), 800m, 70m));

            var liabilities = _file.Service<IPayLiabilityEventService>();
            var payment = liabilities.GetNewItem();
            payment.AccountId = _file.Bank();
            payment.DateOccurred = new DateTime(2026, 8, 21);
            // One tax line covers both pays for the withholding category. Its amount is the sum of
            // their withheld tax, 90 + 70 = 160, and it posts to the category's account.
            var line = liabilities.GetNewTaxLine(new[] { pays.GetItemById(first.Id), pays.GetItemById(second.Id) }, withholdingId);
            payment.Lines.Add(line);
            // The payment's total is copied from the line so that the two match.
            payment.Amount.Value = line.Amount.Value;
            var saved = liabilities.InsertItem(payment);

            Assert.Equal(160m, line.Amount.Value);
            Assert.Equal(_file.Service<ITaxPayrollCategoryService>().GetItemById(withholdingId).AccountId, line.AccountId);
            // The bank is credited 160 and the withholding account is debited 160, so the journal
            // balances.
            Assert.Equal(-160m, Posted(saved.Id, _file.Bank()));
            Assert.Equal(160m, Posted(saved.Id, line.AccountId));
            Assert.True(IsTaxPaid(first.Id));
            Assert.True(IsTaxPaid(second.Id));
            // Once the tax is paid, deleting one of the pays is refused with both the
            // pay-liability code and the general financial-delete code.
            var refused = Assert.Throws<HuxleyValidationException>(() => pays.DeleteItem(first.Id));
            Assert.Contains(ValidationCodes.EmployeePaymentDeleteEventHasPayLiability, refused.Results.Select(r => r.Code));
            Assert.Contains(ValidationCodes.EventFinanciallyDeletableDelete, refused.Results.Select(r => r.Code));

            var sequences = _file.Service<ISAPIIdentifierSequenceService>();
            var sequence = sequences.GetNewIdentifierSequence();
            sequence.SequenceType = IdentifierSequenceEventType.PayLiabilityEventReversal;
            sequence.Prefix = "PR";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            sequences.InsertItem(sequence);
            var reversal = liabilities.GetReversal(liabilities.GetItemById(saved.Id));
            // Clearing the event id lets the sequence above number the reversal: prefix PR plus
            // the first value formatted as 000 gives PR001.
            reversal.EventId = null;
            reversal = liabilities.InsertItem(reversal);

            Assert.Equal("PR001", reversal.EventId);
            // The reversal debits the bank with the same 160 and clears the paid flag on both
            // pays' tax lines.
            Assert.Equal(160m, Posted(reversal.Id, _file.Bank()));
            Assert.False(IsTaxPaid(first.Id));
            Assert.False(IsTaxPaid(second.Id));
        }

        [Fact]
        public void PayingLiabilitiesElectronically_NeedsTheStatementText()
        {
            var liabilities = _file.Service<IPayLiabilityEventService>();
            var payment = liabilities.GetNewItem();
            payment.AccountId = _file.ElectronicClearing();
            payment.DateOccurred = new DateTime(2026, 8, 21);

            // Only the account and the date are set, and an electronic-clearing account without
            // statement text must be refused on insert.
            var refused = Assert.Throws<HuxleyValidationException>(() => liabilities.InsertItem(payment));
            Assert.Contains(ValidationCodes.PayLiabilitiesValidationStatementMustBeProvided, refused.Results.Select(r => r.Code));
        }

        [Fact]
        public void PayingSuper_PaysTheEmployeesFundFromThePayLine_AndNeedsAFund()
        {
            var funds = _file.Service<ISuperannuationFundService>();
            var fund = funds.GetNewItem();
            fund.Description = "Coastal Super";
            fund = funds.InsertItem(fund);
            var pays = _file.Service<IEmployeePaymentEventService>();
            // This employee is linked to the new fund; the second pay below uses an employee given
            // no fund.
            var pay = _file.NewPay(_file.NewEmployee("Silva", fund.Id), 1000m, 150m);
            var super = pays.GetNewSuperannuationExpenseLine();
            super.SuperannuationExpensePayrollCategoryId = _file.Service<ISuperannuationExpensePayrollCategoryService>().Category("Superannuation Guarantee");
            super.AccountId = _file.Account("Superannuation Payable", AccountType.Liability);
            super.ExpenseAccountId = _file.Account("Superannuation Expense", AccountType.Expense);
            super.Amount.Value = 115m;
            pay.Lines.Add(super);
            // Reading the pay back gives the stored lines, including the super line that the
            // payment line is built from.
            pay = pays.GetItemById(pays.InsertItem(pay).Id);
            var payWithoutFund = pays.GetItemById(pays.InsertItem(_file.NewPay(_file.NewEmployee("Park"), 500m, 40m)).Id);

            var sequences = _file.Service<ISAPIIdentifierSequenceService>();
            var sequence = sequences.GetNewIdentifierSequence();
            sequence.SequenceType = IdentifierSequenceEventType.PaySuperannuationEvent;
            sequence.Prefix = "PS";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            sequences.InsertItem(sequence);
            var superPayments = _file.Service<IPaySuperannuationEventService>();
            var payment = superPayments.GetNewItem();
            payment.AccountId = _file.Bank();
            payment.DateOccurred = new DateTime(2026, 10, 28);
            // The payment line takes the employee's fund and, as the postings show, the 115 from
            // the pay's super line.
            var line = superPayments.GetNewLine(pay, pay.Lines.OfType<IEmployeePaymentEventSuperannuationExpenseLine>().Single());
            payment.Lines.Add(line);
            payment.Amount = line.Amount;
            var saved = superPayments.InsertItem(payment);

            Assert.Equal("PS001", saved.EventId);
            Assert.Equal(fund.Id, line.SuperannuationFundId);
            Assert.Equal(-115m, Posted(saved.Id, _file.Bank()));
            Assert.Equal(115m, Posted(saved.Id, super.AccountId));
            Assert.True(pays.GetItemById(pay.Id).Lines.OfType<ISAPIEmployeePaymentEventSuperannuationExpenseLine>().Single().IsLiabilityPaid);
            // A pay whose employee has no fund cannot give a super payment line. The call throws
            // an application exception carrying the argument-exception code.
            var noFund = Assert.Throws<HuxleyApplicationException>(() => superPayments.GetNewLine(payWithoutFund, payWithoutFund.Lines.OfType<IEmployeePaymentEventTaxLine>().Single()));
            Assert.Equal(ExceptionCodes.ArgumentException, noFund.Code);
        }
    }
}
