using System;
using System.Linq;
using Huxley.Services.Tests.OrderQuote;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The sale order and quote rules through the services' save.
    /// </summary>
    public class SaleOrderQuoteSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleOrderQuoteSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void SaleOrder_AnItemLineWhoseAmountIsNotItsUnitsTimesPriceIsRefused_ABalancedOneIsSaved()
        {
            var service = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "SO0901";
            var line = service.GetNewItemLine();
            line.AccountId = _file.IncomeAccount();
            // 3 units at 10 should make 30, so the line amount of 25 does not balance.
            line.UnitCount = 3;
            line.UnitAmount.Value = 10m;
            line.Amount.Value = 25m;
            order.Lines.Add(line);

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(order));
            // The refusal is reported under the code named for the discount, not the line total.
            Assert.Contains(refused.Results, r => r.Severity == Severity.Error
                && r.Code == ValidationCodes.InvalidSaleTransactionItemLineDiscountIsNotEqualToLineTotalTimesCount);

            // 3 × 10 = 30 now balances, and the saved order reads back 30.
            line.Amount.Value = 30m;
            Assert.Equal(30m, service.GetItemById(service.InsertItem(order).Id).Amount.Value);
        }

        [Fact]
        public void SaleQuote_OverTheCustomersCreditLimit_ComesBackWithAWarning_AndIsSavedWhenWarningsAreAccepted()
        {
            // The customer's limit is 100, and the quote line of 150 is 50 over it.
            var customerId = _file.NewCustomer("Limited Customer", 100m);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // With this preference on, going over the limit is a warning, not a refusal.
                uow.GetTable<CompanyPreferences>().Single().UseCreditLimitWarning = true;
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<ISaleQuoteService>(_file.CompanyFile);
            var quote = service.GetNewItem();
            quote.DateOccurred = new DateTime(2026, 3, 2);
            quote.EventId = "Q0901";
            quote.CardId = customerId;
            var line = service.GetNewLine();
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 150m;
            quote.Lines.Add(line);

            // The overload with results returns null and saves nothing while warnings are pending.
            // The warning comes back in results.
            Assert.Null(service.InsertItem(quote, out var results));
            Assert.Contains(results, r => r.Severity == Severity.Warning && r.Code == ValidationCodes.CreditLimitReached);

            // The overload without results saves the same quote despite the warning.
            Assert.True(service.InsertItem(quote).Id > 0);
        }
    }
}
