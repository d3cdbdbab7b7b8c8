/*
 * Tests the services that merge a secondary account, card or tax code into a primary one. Helpers
 * build accounts, sales and tax codes through the entity services. Each test creates two records
 * and attaches transactions to both, then runs the combine for the pair. It then checks that every
 * transaction points at the primary, that the primary's balance includes the secondary's amounts
 * where one is asserted, and that the secondary no longer exists. Sales use the fixed account ids
 * 11 and 12, and the GST tax code is looked up by its code.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Combine;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CombineServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CombineServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// The property is evaluated on each access through the fixture's Service helper, and Gst
        /// below works the same way.
        /// </summary>
        private ISaleEventService Sales => _file.Service<ISaleEventService>();

        /// <summary>
        /// Inserts an expense account at level 2 with tax code 1 and returns the inserted account,
        /// whose Id the tests use.
        /// </summary>
        private IAccount NewAccount(string identifier, string name)
        {
            var service = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var account = service.GetNewItem();
            account.Identifier = identifier;
            account.AccountName = name;
            account.AccountType = AccountType.Expense;
            account.Level = 2;
            account.TaxCodeId = 1;
            return service.InsertItem(account);
        }

        /// <summary>A sale of 100 to the customer on the receivables account (11), its line on account 12 taxed with the code.</summary>
        private int NewSale(int customerId, ITaxCode taxCode)
        {
            // Each sale has one line of 100. It is passed through SetTax with the given tax code
            // before insert, and the new sale's id is returned.
            var sale = Sales.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId = customerId;
            var line = Sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 100m;
            sale.Lines.Add(line);
            return Sales.InsertItem(Sales.SetTax(sale, 0, taxCode)).Id;
        }

        private ITaxCode Gst => _file.Service<ITaxCodeService>().GetTaxCodeByCode("GST");

        [Fact]
        public void CombineAccounts_MovesTheSecondarysJournalLinesToThePrimary_WithItsBalance()
        {
            var primary = NewAccount("6-2100", "Repairs");
            var secondary = NewAccount("6-2110", "Maintenance");
            var journals = _file.Service<IGeneralAccountingService>();
            // Two journal entries are made, each debiting 30 to the primary and 20 to the
            // secondary against a credit of 50 to account 12. The event ids differ by the index.
            var ids = Enumerable.Range(0, 2).Select(i =>
            {
                var entry = journals.GetNewItem();
                entry.EventId = "GJC00" + i;
                entry.DateOccurred = new DateTime(2026, 8, 4);
                entry.Memo = "repairs";
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = primary.Id, IsCredit = false, AmountValue = 30m });
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = secondary.Id, IsCredit = false, AmountValue = 20m });
                entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 50m });
                return journals.InsertItem(entry).Id;
            }).ToList();

            var service = _file.Service<ICombineAccountsService>();
            var pair = service.GetNewAccountPair();
            pair.PrimaryAccountId = primary.Id;
            pair.SecondaryAccountId = secondary.Id;

            // After the combine each entry's lines read primary, primary, 12. The primary's
            // balance is 2 × (30 + 20) = 100, which includes the secondary's debits.
            Assert.True(service.CombineAccounts(pair));
            Assert.All(ids, id => Assert.Equal(new int?[] { primary.Id, primary.Id, 12 }, journals.GetItemById(id).Lines.Select(l => l.AccountId)));
            Assert.Equal(100m, _file.Service<IAccountBalanceService>().GetItemByAccountId(primary.Id).CurrentBalance);
            Assert.False(_file.Service<IAccountService>().ItemExists(secondary.Id));
        }

        [Fact]
        public void CombineCards_MovesTheSecondarysSalesToThePrimary_WithItsBalance_AndDeletesIt()
        {
            var primary = _file.NewCustomer("Combined Foods", 0m);
            var secondary = _file.NewCustomer("Combined Foods (old)", 0m);
            // Two sales are made on each customer, four in all.
            var sales = new[] { primary, primary, secondary, secondary }.Select(card => NewSale(card, Gst)).ToList();

            var service = _file.Service<ICombineCardsService>();
            var pair = service.GetNewCardPair();
            pair.PrimaryCardId = primary;
            pair.SecondaryCardId = secondary;
            service.CombineCards(pair);

            Assert.All(sales, id => Assert.Equal(primary, Sales.GetItemById(id).CardId));
            // Four sales of 100 make 400 in line amounts. The 40 above that, 10 per sale, comes
            // from the tax set on each sale, and all of it now sits on the primary.
            Assert.Equal(440m, _file.Service<ICardBalanceAndHistoryService>().GetCardBalanceByCardId(primary).CurrentBalance);
            Assert.False(_file.Service<ICardService>().ItemExists(secondary));
        }

        private ITaxCode NewTaxCode(string code)
        {
            // The new code copies GST's type, behaviours, rate, calculation, rounding and
            // accounts, so it differs from GST only in its code and description.
            var service = _file.Service<ITaxCodeService>();
            var gst = (TaxCode)Gst;
            var taxCode = (TaxCode)service.GetNewItem();
            taxCode.Code = code;
            taxCode.Description = "Combined " + code;
            taxCode.TaxCodeType = gst.TaxCodeType;
            taxCode.CollectedBehaviour = gst.CollectedBehaviour;
            taxCode.PayedBehaviour = gst.PayedBehaviour;
            taxCode.Rate = gst.Rate;
            taxCode.CalculationMethod = gst.CalculationMethod;
            taxCode.RoundingMethod = gst.RoundingMethod;
            taxCode.CollectedAccountId = gst.CollectedAccountId;
            taxCode.PaidAccountId = gst.PaidAccountId;
            return service.InsertItem(taxCode);
        }

        [Fact]
        public void CombineTaxCodes_MovesTheSecondarysSalesAndAccountsToThePrimaryCode_AndDeletesIt()
        {
            var primary = NewTaxCode("CP1");
            var secondary = NewTaxCode("CS1");
            var customer = _file.NewCustomer("Taxed Foods", 0m);
            // Two sales are made on each new code, all for one customer.
            var sales = new[] { primary, primary, secondary, secondary }.Select(code => NewSale(customer, code)).ToList();
            var accounts = _file.Service<IAccountService>();
            // The account is read back before editing, so UpdateItem gets the stored record.
            // Giving it the secondary code checks that accounts move to the primary as well as
            // sales.
            var account = accounts.GetItemById(NewAccount("6-2200", "Taxed costs").Id);
            account.TaxCodeId = secondary.Id;
            accounts.UpdateItem(account);

            var service = _file.Service<ICombineTaxCodesService>();
            var pair = service.GetNewTaxCodePair();
            pair.PrimaryTaxCodeId = primary.Id;
            pair.SecondaryTaxCodeId = secondary.Id;

            // After the combine, each sale's single line has its tax transaction on the primary
            // code and the account's tax code is the primary. The secondary code no longer exists.
            Assert.True(service.CombineTaxCodes(pair));
            Assert.All(sales, id => Assert.Equal(primary.Id, Sales.GetItemById(id).Lines.OfType<ISaleEventLine>().Single().TaxTransaction.TaxCodeId));
            Assert.Equal(primary.Id, accounts.GetItemById(account.Id).TaxCodeId);
            Assert.False(_file.Service<ITaxCodeService>().ItemExists(secondary.Id));
        }
    }
}
