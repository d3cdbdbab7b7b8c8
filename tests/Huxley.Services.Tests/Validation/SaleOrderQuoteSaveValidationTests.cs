/*
 * Checks sale order and quote save rules through the services: item line arithmetic, the
 * customer's credit limit, the luxury car tax limit and quotes to employee cards. Each test builds
 * one order or quote against the fixture's income account. Most then show the refused version
 * failing and the corrected or accepted version saving. Preferences are changed either through the
 * data context or through the preferences service in the shared company file, so the credit limit
 * warning setting stays on for later tests.
 */
using System;
using System.Linq;
using Huxley.Services.Tests.OrderQuote;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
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
            // Three units at 10 make 30, but the line amount is 25, so the arithmetic rule refuses
            // the line.
            var line = service.GetNewItemLine();
            line.AccountId = _file.IncomeAccount();
            line.UnitCount = 3;
            line.UnitAmount.Value = 10m;
            line.Amount.Value = 25m;
            order.Lines.Add(line);

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(order));
            // Contains is used because this line may draw other results besides the arithmetic
            // one.
            Assert.Contains(refused.Results, r => r.Severity == Severity.Error
                && r.Code == ValidationCodes.InvalidSaleTransactionItemLineDiscountIsNotEqualToLineTotalTimesCount);

            // At 30 the line balances, and the saved order reads back with a total of 30.
            line.Amount.Value = 30m;
            Assert.Equal(30m, service.GetItemById(service.InsertItem(order).Id).Amount.Value);
        }

        [Fact]
        public void SaleQuote_OverTheCustomersCreditLimit_ComesBackWithAWarning_AndIsSavedWhenWarningsAreAccepted()
        {
            // The test takes 100 as this customer's credit limit, which the quote line of 150
            // exceeds.
            var customerId = _file.NewCustomer("Limited Customer", 100m);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The credit limit warning preference is written straight into its table so that
                // the quote rule reports the limit.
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

            // With the out overload, the quote is not saved: null comes back along with the credit
            // limit warning.
            Assert.Null(service.InsertItem(quote, out var results));
            Assert.Contains(results, r => r.Severity == Severity.Warning && r.Code == ValidationCodes.CreditLimitReached);

            // The overload without results saves the same quote despite the warning.
            Assert.True(service.InsertItem(quote).Id > 0);
        }

        [Fact]
        public void SaleOrder_WithTwoLuxuryCarTaxLines_IsSavedWithAWarning()
        {
            var taxCodes = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile);
            // The new tax code copies GST's calculation, rounding, behaviours and accounts, so it
            // differs only in code, type and rate.
            var gst = (TaxCode)taxCodes.GetTaxCodeByCode("GST");
            var lct = (TaxCode)taxCodes.GetNewItem();
            lct.Code = "LCT";
            lct.Description = "Luxury Car Tax";
            lct.TaxCodeType = (short)TaxCodeType.LuxuryCarTax;
            lct.Rate = 33;
            lct.CalculationMethod = gst.CalculationMethod;
            lct.RoundingMethod = gst.RoundingMethod;
            lct.CollectedBehaviour = gst.CollectedBehaviour;
            lct.PayedBehaviour = gst.PayedBehaviour;
            lct.CollectedAccountId = gst.CollectedAccountId;
            lct.PaidAccountId = gst.PaidAccountId;
            var luxury = taxCodes.InsertItem(lct);
            var service = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 3);
            order.EventId = "SO0902";
            foreach (var amount in new[] { 100m, 200m })
            {
                var line = service.GetNewItemLine();
                line.AccountId = _file.IncomeAccount();
                line.UnitCount = 1;
                line.UnitAmount.Value = amount;
                line.Amount.Value = amount;
                order.Lines.Add(line);
                // SetTax returns the order, which replaces the local one. It tags the line just
                // added, which sits at index Count - 1.
                order = service.SetTax(order, order.Lines.Count - 1, luxury);
            }

            // A second luxury car tax line draws only a warning, so the order is still saved.
            Assert.True(service.InsertItem(order, out var results).Id > 0);
            Assert.Contains(results, r => r.Severity == Severity.Warning && r.Code == ValidationCodes.OnlyOneLCTAllowed);
        }

        [Fact]
        public void SaleQuote_ToAnEmployee_IsSavedWhenCreditLimitWarningsAreOn()
        {
            var preferencesService = _file.Application.CreateService<ICompanyPreferencesService>(_file.CompanyFile);
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            // Credit limit warnings are turned on through the preferences service. The quote below
            // to an employee card is still expected to save without results being asked for.
            preferences.UseCreditLimitWarning = true;
            preferencesService.SetPreferences(preferences);
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var employee = cards.GetNewEmployee();
            employee.Name = "Quoted";
            employee.PaymentMethod = PayMethod.Cash;
            var employeeId = cards.InsertItem(employee).Id;
            var service = _file.Application.CreateService<ISaleQuoteService>(_file.CompanyFile);
            var quote = service.GetNewItem();
            quote.DateOccurred = new DateTime(2026, 9, 3);
            quote.EventId = "Q0902";
            quote.CardId = employeeId;
            var line = service.GetNewLine();
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 150m;
            quote.Lines.Add(line);

            // Saving without the out overload and reading the quote back shows the 150 line was
            // stored.
            Assert.Equal(150m, service.GetItemById(service.InsertItem(quote).Id).Amount.Value);
        }
    }
}
