/*
 * Tests the card register, card balance and foreign card balance services. Each test creates its
 * own supplier through NewSupplierId, so registers and balances from different tests do not mix in
 * the shared file. Registers are keyed by card, year and month. They are built with GetNewItem,
 * given values and saved with Update, then read by key, in bulk or as totals over a range. The
 * balance tests make changes in a unit of work and submit them before reading the results back.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CardRegisterAndBalanceServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CardRegisterAndBalanceServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private int NewSupplierId()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            supplier.CompanyName = "Hillside Timber";
            // The buying and freight tax code ids are both set to 1 before insert. The new card's
            // id keys every register and balance in these tests.
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            return cards.InsertItem(supplier).Id;
        }

        [Fact]
        public void CardRegisters_AreSaved_ReadInBulkByKey_AndTotalledOverAPeriod()
        {
            var cardId = NewSupplierId();
            var service = (CardRegisterService)_file.Application.CreateService<ICardRegisterService>(_file.CompanyFile);
            // GetNewItem builds an unsaved register for the key, and nothing is stored until
            // Update.
            var march = service.GetNewItem(new CardRegisterKey(cardId, 2026, MonthsOfYear.March));
            march.Register.Activity.Value = 120m;
            var june = service.GetNewItem(new CardRegisterKey(cardId, 2026, MonthsOfYear.June));
            june.Register.Activity.Value = 35m;
            service.Update(new[] { march, june });

            // With the default retrieve strategy, reading June and July gives only the saved June
            // register; the July key, which has none, is left out.
            var read = service.GetItems(new[] { new CardRegisterKey(cardId, 2026, MonthsOfYear.June), new CardRegisterKey(cardId, 2026, MonthsOfYear.July) }).ToList();
            Assert.Single(read);
            // The register's Value reads 35, the activity set for June.
            Assert.Equal(35m, read[0].Register.Value.Value);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                // January to April covers only March, so the total is 120. The total over all
                // periods is 120 plus 35, which is 155.
                Assert.Equal(120m, service.GetTotalByDateRange(ds, cardId, 2026, MonthsOfYear.January, 2026, MonthsOfYear.April));
                Assert.Equal(155m, service.GetTotal(ds, cardId));
            }
        }

        [Fact]
        public void AnAdjustment_AfterTheConversionMonth_IsRefused()
        {
            var service = (CardRegisterService)_file.Application.CreateService<ICardRegisterService>(_file.CompanyFile);
            // The register's year lies after the file's conversion month, so Update throws once an
            // adjustment is set, with AdjustmentCannotBeSetAfterConversionMonth among the results.
            var register = service.GetNewItem(new CardRegisterKey(NewSupplierId(), 2099, MonthsOfYear.June));
            register.Register.Adjustment.Value = 5m;

            var error = Assert.Throws<HuxleyValidationException>(() => service.Update(new[] { register }));
            Assert.Contains(error.Results, r => r.Code == ValidationCodes.AdjustmentCannotBeSetAfterConversionMonth);
        }

        [Fact]
        public void CardBalance_ChangesByTheSignedAmounts()
        {
            var cardId = NewSupplierId();
            var service = (ISAPICardBalanceAndHistoryService)_file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile);
            // Both signed changes are made in one unit of work opened with false and stored only
            // by SubmitChanges. Adding 250 and then minus 100 leaves a balance of 150.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                service.UpdateCardBalance(ds, cardId, 250m);
                service.UpdateCardBalance(ds, cardId, -100m);
                ((VALNEVIK.Huxley.DataAccessLayer.Data.ISubmittableContext)ds).SubmitChanges();
            }

            Assert.Equal(150m, service.GetCardBalanceByCardId(cardId).CurrentBalance);
        }

        [Fact]
        public void CardRegisters_ReadInABatch_ComeWithANewRegisterForAKeyWithNone()
        {
            var cardId = NewSupplierId();
            var service = (CardRegisterService)_file.Application.CreateService<ICardRegisterService>(_file.CompanyFile);
            var may = service.GetNewItem(new CardRegisterKey(cardId, 2026, MonthsOfYear.May));
            may.Register.Activity.Value = 42.5m;
            service.Update(new[] { may });

            // The batch select strategy handles missing keys differently from the default. May
            // comes back with its saved activity of 42.5, and August, which has nothing stored,
            // comes back as a new register, two results in all.
            service.RetrieveStrategy = new CardRegisterServiceBatchSelect();
            var read = service.GetItems(new[] { new CardRegisterKey(cardId, 2026, MonthsOfYear.May), new CardRegisterKey(cardId, 2026, MonthsOfYear.August) }).ToList();

            Assert.Equal(2, read.Count);
            Assert.Equal(42.5m, read.Single(r => r.Month == MonthsOfYear.May).Register.Activity.Value);
            Assert.True(read.Single(r => r.Month == MonthsOfYear.August).IsNew);
        }

        [Fact]
        public void ForeignCardBalance_IsCreatedOnce_PerCardAndCurrency()
        {
            var cardId = NewSupplierId();
            var service = (ISAPICardBalanceForeignService)_file.Application.CreateService<ICardBalanceForeignService>(_file.CompanyFile);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                // The first unit of work creates the balance for currency 2 on this card, sets 80
                // and submits it.
                service.GetOrCreateItemByCardIdAndCurrencyId(ds, 2, cardId).CurrentBalanceForeign = 80m;
                ((VALNEVIK.Huxley.DataAccessLayer.Data.ISubmittableContext)ds).SubmitChanges();
            }
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                // A second unit of work finds the stored balance of 80. The single item returned
                // by card id confirms that the call did not create another balance.
                Assert.Equal(80m, service.GetOrCreateItemByCardIdAndCurrencyId(ds, 2, cardId).CurrentBalanceForeign);
            }

            Assert.Equal(2, service.GetItemsByCardId(cardId).Single().ForeignCurrencyId);
        }
    }
}
