/*
 * Checks the card and credit-term rules at the save of a sale and of a bill. Each test inserts an
 * entity that breaks one rule, reads the refusal off HuxleyValidationException, then corrects the
 * same object and inserts it again. DetailAccount chooses accounts by type from the chart, and
 * customers and suppliers are created fresh in the shared fixture.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Huxley.Services.Tests.Accounting;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The sale and purchase rules (card, credit terms) through the sale and purchase services' save.
    /// </summary>
    public class SalePurchaseSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SalePurchaseSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Takes the first detail account of the given type that is postable; First throws if the
        /// chart has none.
        /// </summary>
        private int DetailAccount(AccountType type) =>
            _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == type && a.IsPostable).Id;

        [Fact]
        public void Sale_WithoutACardIsRefused_ToACustomerIsSaved()
        {
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.EventId = "IVV001";
            sale.DateOccurred = new DateTime(2026, 8, 3);
            sale.AccountId = DetailAccount(AccountType.Asset);
            var line = sales.GetNewLine();
            line.AccountId = DetailAccount(AccountType.Income);
            line.Amount.Value = 40m;
            sale.Lines.Add(line);

            // With CardId never set, the save fails with RequiredField on that property.
            var refused = Assert.Throws<HuxleyValidationException>(() => sales.InsertItem(sale));
            var result = refused.Results.Single(r => r.PropertyName == "CardId");
            Assert.Equal((Severity.Error, ValidationCodes.RequiredField), (result.Severity, result.Code));

            // Setting a new customer on the same sale is enough for the insert to succeed.
            sale.CardId = _file.NewCustomer("CUS-VAL");
            Assert.True(sales.InsertItem(sale).Id > 0);
        }

        [Fact]
        public void Bill_DueMoreThan31DaysAfterTheEndOfTheMonthIsRefused_31IsSaved()
        {
            var supplierId = _file.NewSupplier("Terms Supplier", "SUP-TERMS");
            var purchases = _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);
            // Cast to the concrete PurchaseEvent so that Term can be assigned a new Term object.
            var bill = (PurchaseEvent)purchases.GetNewItem();
            bill.EventId = "PBV001";
            bill.DateOccurred = new DateTime(2026, 8, 4);
            bill.AccountId = _file.Payables();
            bill.CardId = supplierId;
            // 32 days after the end of the month is refused and 31 is accepted, which marks the
            // edge of the credit-terms rule.
            bill.Term = new Term { PaymentType = TermsPaymentType.DaysAfterEndOfThisMonth, NumberOfDaysForBalanceDue = 32 };
            var line = purchases.GetNewLine();
            line.AccountId = DetailAccount(AccountType.Expense);
            line.Amount.Value = 25m;
            bill.Lines.Add(line);

            var refused = Assert.Throws<HuxleyValidationException>(() => purchases.InsertItem(bill));
            // Single asserts that the term is the bill's only breach, reported on
            // NumberOfDaysForBalanceDue as InvalidCreditTerms.
            var result = refused.Results.Single();
            Assert.Equal(("NumberOfDaysForBalanceDue", ValidationCodes.InvalidCreditTerms), (result.PropertyName, result.Code));

            bill.Term.NumberOfDaysForBalanceDue = 31;
            Assert.True(purchases.InsertItem(bill).Id > 0);
        }
    }
}
