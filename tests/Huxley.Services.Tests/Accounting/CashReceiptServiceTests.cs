/*
 * Exercises the cash receipt service, which records money received into a bank-balance asset
 * account and, through the same service, bank deposits that move that money on to another bank
 * account. All tests share one company file through the class fixture, so records and preference
 * changes made by one test remain for the ones after it. Receipts are built by NewReceipt and
 * saved with InsertItem, while deposits link their lines back to a saved receipt or a saved
 * general journal entry by record id. The deposit tests check the deposit's journal and how the
 * link restricts deleting or editing the source entry, both while the deposit exists and after it
 * is removed.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class CashReceiptServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashReceiptServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>The cash accounts (assets of the bank balance kind) money is received into and deposited to.</summary>
        private int Undeposited => _file.Account("Undeposited Funds", AccountType.Asset, SubAccountType.BankBalance);

        /// <summary>
        /// Both accounts are looked up by name, type and sub-type on every access rather than held
        /// as fixed ids.
        /// </summary>
        private int Bank => _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

        private ICashReceiptService Service => _file.Application.CreateService<ICashReceiptService>(_file.CompanyFile);

        private IJournalService Journals => _file.Application.CreateService<IJournalService>(_file.CompanyFile);

        /// <summary>
        /// The header and its single line share the amount, so the receipt balances: 120 received
        /// into undeposited funds is matched by 120 on account 12.
        /// </summary>
        private ICashReceiptEvent NewReceipt(string eventId, decimal amount)
        {
            var receipt = Service.GetNewItem();
            receipt.EventId = eventId;
            receipt.DateOccurred = new DateTime(2026, 3, 2);
            receipt.AccountId = Undeposited;
            receipt.Amount.Value = amount;
            receipt.Memo = "rent received";
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "rent";
            receipt.Lines.Add(line);
            return receipt;
        }

        [Fact]
        public void InsertItem_ReceivesMoney_WithAJournalDebitingTheAccountAndCreditingTheLine()
        {
            var saved = Service.InsertItem(NewReceipt("CR0001", 120m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal("rent", read.Lines.Single().Description);
            var journal = Journals.GetTransactionsByEvent(saved.Id).Single();
            // Money comes in, so the receiving account is debited and the line's account 12 is
            // credited, each with the full 120.
            Assert.Equal(120m, journal.JournalLines.Single(l => l.AccountId == Undeposited && !l.IsCredit).Amount.Value);
            Assert.Equal(120m, journal.JournalLines.Single(l => l.AccountId == 12 && l.IsCredit).Amount.Value);
        }

        [Fact]
        public void BankDeposit_MovesTheReceiptToTheBank_AndTheDepositedReceiptCanNoLongerBeDeleted()
        {
            var receipt = Service.InsertItem(NewReceipt("CR0002", 75m));
            var deposit = Service.GetNewItem();
            deposit.EventId = "BD0001";
            deposit.DateOccurred = new DateTime(2026, 3, 3);
            deposit.AccountId = Bank;
            deposit.Amount.Value = 75m;
            // The deposit line names the saved receipt by its record id and takes its 75 out of
            // undeposited funds, matching the header's 75 into the bank.
            var line = Service.GetNewBankDepositFromCashReceiptLine();
            line.CashReceiptEventId = receipt.Id;
            line.AccountId = Undeposited;
            line.Amount.Value = 75m;
            deposit.Lines.Add(line);

            var savedDeposit = Service.InsertItem(deposit);

            var journal = Journals.GetTransactionsByEvent(savedDeposit.Id).Single();
            Assert.Equal(75m, journal.JournalLines.Single(l => l.AccountId == Bank && !l.IsCredit).Amount.Value);
            Assert.Equal(75m, journal.JournalLines.Single(l => l.AccountId == Undeposited && l.IsCredit).Amount.Value);
            // The data context is opened directly to read the stored IsDeposited flag and to
            // switch changeable transactions on before the delete, so the refusal checked below
            // carries the validation code for the deposited receipt.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.True(uow.GetTable<CashReceiptEvent>().Single(e => e.RecordID == receipt.Id).IsDeposited);
                uow.GetTable<CompanyPreferences>().First().ChangeableTransactions = true;
                uow.SubmitChanges();
            }
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.DeleteItem(receipt.Id));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.EventFinanciallyDeletableDelete);
        }

        [Fact]
        public void BankDeposit_LocksTheAmountsOfADepositedJournalEntry_AndItsDeleteUnlocksThem()
        {
            var entries = _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);
            var entry = entries.GetNewItem();
            entry.EventId = "GJ0101";
            entry.DateOccurred = new DateTime(2026, 3, 4);
            entry.Memo = "cash takings";
            // The entry's two lines balance, 60 debited to undeposited funds and 60 credited to
            // account 12, which leaves 60 in undeposited funds for the deposit to take.
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = Undeposited, IsCredit = false, AmountValue = 60m, Description = "takings" });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 60m, Description = "sales" });
            var savedEntry = entries.InsertItem(entry);
            var deposit = Service.GetNewItem();
            deposit.EventId = "BD0002";
            deposit.DateOccurred = new DateTime(2026, 3, 5);
            deposit.AccountId = Bank;
            deposit.Amount.Value = 60m;
            // A deposit line can also point at a general journal entry instead of a receipt,
            // naming the entry by its record id.
            deposit.Lines.Add(new CashReceiptEventBankDepositFromGeneralAccountingLine { GeneralAccountingEventId = savedEntry.Id, AccountId = Undeposited, AmountValue = 60m });
            var savedDeposit = Service.InsertItem(deposit);

            // Each call rereads the entry and sets every line to 70, so both sides rise together
            // and the entry stays balanced; because it is a function, the refused attempt and the
            // later accepted one each start from a fresh read.
            Func<IGeneralAccountingEvent> raised = () =>
            {
                var read = entries.GetItemById(savedEntry.Id);
                foreach (var line in read.Lines)
                {
                    line.Amount.Value = 70m;
                }
                return read;
            };
            var refused = Assert.Throws<HuxleyValidationException>(() => entries.UpdateItem(raised()));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.EventFinanciallyEditableUpdate);

            // With changeable transactions on, the deposit can be deleted, and removing it lifts
            // the lock, so the same raise to 70 is accepted and the entry's journal follows it.
            _file.SetChangeableTransactions(true);
            Service.DeleteItem(savedDeposit.Id);
            entries.UpdateItem(raised());
            var journal = Journals.GetTransactionsByEvent(savedEntry.Id).Single();
            Assert.Equal(70m, journal.JournalLines.Single(l => l.AccountId == Undeposited && !l.IsCredit).Amount.Value);
        }
    }
}
