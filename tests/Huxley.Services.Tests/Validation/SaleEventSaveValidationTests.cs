/*
 * Drives sales through ISaleEventService's save to show which sale rules refuse a sale, which only
 * warn, and that a corrected sale is stored and can be updated. NewSale builds a one-line sale for
 * a given customer, and each test adds what triggers a rule: a reused quote number, payment
 * instalments or a customer on hold. Preferences and cards are changed in the shared fixture's
 * company file, so settings made here remain for later tests in the class.
 */
using System;
using System.Linq;
using Huxley.Services.Tests.OrderQuote;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The sale rules (SaleEventRuleCollection) through the sale service's save.
    /// </summary>
    public class SaleEventSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleEventSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// A new service is created from the shared company file on every access.
        /// </summary>
        private ISaleEventService Sales => _file.Service<ISaleEventService>();

        /// <summary>A sale of one service line of 100 on the receivables account (11) to the customer.</summary>
        private ISaleEvent NewSale(string eventId, int customerId)
        {
            var sale = Sales.GetNewItem();
            sale.EventId = eventId;
            sale.DateOccurred = new DateTime(2026, 8, 12);
            sale.AccountId = 11;
            sale.CardId = customerId;
            var line = Sales.GetNewLine();
            // IncomeAccount supplies the line's account, and the line amount of 100 is the total
            // that the instalments in the schedule test are split from.
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 100m;
            sale.Lines.Add(line);
            return sale;
        }

        [Fact]
        public void Sale_NumberedAsAQuote_IsSaved_WithTheDuplicateNumberWarning()
        {
            // Turns on the duplicate invoice-number warning directly in the preferences row;
            // Single expects exactly one row.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var preferences = uow.GetTable<CompanyPreferences>().Single();
                preferences.WarnDuplicateInvoice = true;
                preferences.DuplicateSaleWarningType = PreferencesWarnForDuplicateOnSaleAction.InvoiceNumber;
                uow.SubmitChanges();
            }
            var customerId = _file.NewCustomer("CUS-DUP");
            var quotes = _file.Service<ISaleQuoteService>();
            var quote = quotes.GetNewItem();
            quote.DateOccurred = new DateTime(2026, 8, 2);
            quote.EventId = "QDUP01";
            quote.CardId = customerId;
            var line = quotes.GetNewLine();
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 100m;
            quote.Lines.Add(line);
            // The sale takes the EventId that the saved quote returned, so its number matches an
            // existing quote.
            var sale = NewSale(quotes.InsertItem(quote).EventId, customerId);

            // The out overload hands back the results of a save that still went through; here the
            // duplicate number appears as a Warning on EventId, not as an error.
            Assert.True(Sales.InsertItem(sale, out var results).Id > 0);
            var warning = results.Single(r => r.Code == ValidationCodes.DuplicateSaleInvoiceNumber);
            Assert.Equal((Severity.Warning, "EventId"), (warning.Severity, warning.PropertyName));
        }

        [Fact]
        public void Sale_WithAnInstalmentOfNothingDueWithThePreviousOne_IsRefused_InstalmentsAddingUpAndDueInTurnAreSavedAndUpdated()
        {
            var sale = NewSale("IVPS01", _file.NewCustomer("CUS-PS"));
            // Instalment 1 of 100 and instalment 2 of 0 share one due date, which breaks two rules
            // at once.
            foreach (var (number, amount) in new[] { (1, 100m), (2, 0m) })
            {
                var schedule = Sales.GetNewPaymentSchedule();
                schedule.InstallmentNumber = number;
                schedule.ReceivableAmount = amount;
                schedule.DueDate = new DateTime(2026, 9, 1);
                sale.PaymentSchedules.Add(schedule);
            }

            // Only results on PaymentSchedules are kept, and their order is asserted: the zero
            // amount comes first, then the due date that does not move forward.
            var refused = Assert.Throws<HuxleyValidationException>(() => Sales.InsertItem(sale)).ValidationResults
                .Where(r => r.PropertyName == "PaymentSchedules").ToList();
            Assert.Equal(new[] { ValidationCodes.PaymentScheduleReceivableAmountNotGreaterThanZero, ValidationCodes.PaymentScheduleDueDateNotIncreasing },
                refused.Select(r => r.Code));

            // Splitting the 100 into 60 and 40, with the second instalment due a month later,
            // clears both breaches.
            var second = sale.PaymentSchedules.Single(s => s.InstallmentNumber == 2);
            second.ReceivableAmount = 40m;
            second.DueDate = new DateTime(2026, 10, 1);
            sale.PaymentSchedules.Single(s => s.InstallmentNumber == 1).ReceivableAmount = 60m;
            // Reloading the saved sale and updating it shows that the stored schedules also pass
            // validation on the update path.
            var saved = Sales.GetItemById(Sales.InsertItem(sale).Id);
            saved.Memo = "in two";
            Assert.Equal("in two", Sales.UpdateItem(saved).Memo);
        }

        [Fact]
        public void Sale_ToACustomerOnHold_IsRefused()
        {
            var customerId = _file.NewCustomer("CUS-HOLD");
            var cards = _file.Service<ICardService>();
            // The hold is saved through the card service before the sale is attempted.
            var customer = (ICustomer)cards.GetItemById(customerId);
            customer.SellingDetails.IsOnHold = true;
            cards.UpdateItem(customer);

            // The one result on CardId must be the on-hold Error.
            var refused = Assert.Throws<HuxleyValidationException>(() => Sales.InsertItem(NewSale("IVHOLD", customerId))).ValidationResults
                .Single(r => r.PropertyName == "CardId");
            Assert.Equal((Severity.Error, ValidationCodes.SaleEventCustomerIsOnHold), (refused.Severity, refused.Code));
        }
    }
}
