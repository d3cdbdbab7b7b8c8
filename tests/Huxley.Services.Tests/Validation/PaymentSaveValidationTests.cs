/*
 * Saves spend-money payments, journals and a bill payment through their services and checks which
 * rule codes refuse them. NewPayment builds a 40.00 payment with one 40.00 line on account 22, so
 * only the paying account and the statement text vary between cases. The non-supplier card for the
 * bill payment case is inserted straight through the data context rather than a service. The class
 * fixture keeps everything saved for the rest of the class.
 */
using System;
using System.Linq;
using Huxley.Services.Tests.PayrollAU;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// Payments (spend money) and general journals: what their rules refuse through the service's save, and a good one
    /// saved.
    /// </summary>
    public class PaymentSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PaymentSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// A new service is created on each access; the tests keep no state in it.
        /// </summary>
        private ICashPaymentService Service => _file.Application.CreateService<ICashPaymentService>(_file.CompanyFile);

        /// <summary>
        /// The header amount and the single line amount are equal, so the payment is balanced
        /// before any rule looks at the account or Text01.
        /// </summary>
        private ICashPaymentEvent NewPayment(string eventId, int accountId, string statement)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 5, 4);
            payment.AccountId = accountId;
            payment.Amount.Value = 40m;
            payment.Text01 = statement;
            var line = Service.GetNewLine();
            line.AccountId = 22;
            line.Amount.Value = 40m;
            payment.Lines.Add(line);
            return payment;
        }

        [Fact]
        public void SpendMoney_FromANonCashAccountOrWithATooLongStatementIsRefused_AGoodOneIsSaved()
        {
            var bank = _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

            // Account 11 is not a cash account, and that is the only result reported.
            var notCash = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewPayment("CP0901", 11, null)));
            var result = Assert.Single(notCash.Results);
            Assert.Equal(ValidationCodes.AccountMustBeCashAccount, result.Code);
            Assert.Equal(Severity.Error, result.Severity);

            // "STATEMENT 12345678X" is 19 characters, one more than the 18 the message names.
            // "STATEMENT 12345678" below is exactly 18 and is stored as given.
            var tooLong = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewPayment("CP0902", bank, "STATEMENT 12345678X")));
            Assert.Contains(tooLong.Results, r => r.PropertyName == "Text01" && r.Message == "Text01 maximum length is 18");

            var saved = Service.InsertItem(NewPayment("CP0903", bank, "STATEMENT 12345678"));
            Assert.Equal("STATEMENT 12345678", Service.GetItemById(saved.Id).Text01);
        }

        [Fact]
        public void GeneralJournal_AnUnbalancedOrOneSidedZeroEntryIsRefused_ABalancedOneIsSaved()
        {
            var journals = _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);
            // Builds a two-line journal: a debit on account 22, and a second line on account 12
            // that is a credit unless creditSide is false.
            IGeneralAccountingEvent Entry(string eventId, decimal debit, decimal credit, bool creditSide = true)
            {
                var entry = journals.GetNewItem();
                entry.EventId = eventId;
                entry.DateOccurred = new DateTime(2026, 8, 5);
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 22, IsCredit = false, AmountValue = debit });
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = creditSide, AmountValue = credit });
                return entry;
            }

            // Debits of 120 against credits of 100 leave 20 unbalanced, which is reported as an
            // error.
            var unbalanced = Assert.Throws<HuxleyValidationException>(() => journals.InsertItem(Entry("GJ0901", 120m, 100m)));
            Assert.Contains(unbalanced.Results, r => r.Code == ValidationCodes.BusinessEventLinesHaveRoundingError && r.Severity == Severity.Error);

            // With creditSide false both lines are debits of zero, so the journal has no credit
            // side.
            var oneSided = Assert.Throws<HuxleyValidationException>(() => journals.InsertItem(Entry("GJ0902", 0m, 0m, creditSide: false)));
            Assert.Contains(oneSided.Results, r => r.Code == ValidationCodes.GeneralJournalCannotHaveOnlyOneDebitOrCreditLine);

            Assert.True(journals.InsertItem(Entry("GJ0903", 75m, 75m)).Id > 0);
        }

        [Fact]
        public void PayBill_ToACardThatIsNotASupplierIsRefused()
        {
            int customerId;
            // The customer card is inserted directly so that a card of the wrong type exists. Its
            // Id is read after SubmitChanges, once the insert has assigned it.
            using (var uow = (VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var customer = new Card { Type = CardType.Customer, Name = "Not A Supplier" };
                uow.GetTable<Card>().InsertOnSubmit(customer);
                uow.SubmitChanges();
                customerId = customer.Id;
            }
            var payBills = _file.Application.CreateService<IPayBillEventService>(_file.CompanyFile);
            var payment = payBills.GetNewItem();
            payment.EventId = "PAY0901";
            payment.DateOccurred = new DateTime(2026, 5, 6);
            payment.CardId = customerId;
            payment.AccountId = 4;
            payment.Amount.Value = 10m;

            var refused = Assert.Throws<HuxleyValidationException>(() => payBills.InsertItem(payment));
            // The refusal is tied to CardId, the field that names the non-supplier card.
            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.CardMustBeSupplierToBill && r.PropertyName == "CardId");
        }
    }
}
