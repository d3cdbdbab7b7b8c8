/*
 * Drives the save rules of business events through the general journal, sale order and purchase
 * order services. Each refusal is expected as a HuxleyValidationException carrying an error with a
 * given code, and each allowed save returns the saved event. NewEntry builds a balanced two-line
 * journal of 50 under any event id, with an optional connected event, and AssertRefused runs a
 * save and checks the code. Some tests change company preferences directly through the data
 * context. The file copy is shared by the class, so those settings stay for later tests unless a
 * test restores them, as the category test does.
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
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The rules of every business event (links, currency, reconciled lines) and the sale and purchase order rule
    /// collections, through the services' save.
    /// </summary>
    public class BusinessEventSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public BusinessEventSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// A new service is created on each use of this property, and every one of them works on
        /// the same company file.
        /// </summary>
        private IGeneralAccountingService Journals => _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);

        private GeneralAccountingEvent NewEntry(string eventId, int? connectedTo = null)
        {
            // The cast gives the business-layer event, so that GeneralAccountingEventLine objects
            // can be added to its lines.
            var entry = (GeneralAccountingEvent)Journals.GetNewItem();
            entry.EventId = eventId;
            entry.DateOccurred = new DateTime(2026, 8, 4);
            entry.ConnectedBusinessEventId = connectedTo;
            // A debit of 50 to account 22 and a credit of 50 to account 12 balance, so that only
            // the rule under test can refuse the entry.
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 22, IsCredit = false, AmountValue = 50m, Description = "rent" });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 50m, Description = "accrued" });
            return entry;
        }

        /// <summary>
        /// Passes if any result is an Error with this code. Other results carried by the exception
        /// are ignored.
        /// </summary>
        private static void AssertRefused(global::System.Action save, ValidationCodes code)
        {
            var refused = Assert.Throws<HuxleyValidationException>(save);
            Assert.Contains(refused.Results, r => r.Severity == Severity.Error && r.Code == code);
        }

        [Fact]
        public void GeneralJournal_ConnectedToNoEventIsRefused_ConnectedToASavedJournalIsSaved()
        {
            var first = Journals.InsertItem(NewEntry("GJ0501"));

            // 9999 names no event in this file, so the connection is refused.
            AssertRefused(() => Journals.InsertItem(NewEntry("GJ0502", 9999)),
                ValidationCodes.Error_4245_ConnectedBusinessEventIdMustExistAndBeOfRightType);

            // Event id GJ0502 is used again here, because the refused save above stored nothing
            // under it.
            var connected = Journals.InsertItem(NewEntry("GJ0502", first.Id));
            Assert.Equal(first.Id, ((GeneralAccountingEvent)Journals.GetItemById(connected.Id)).ConnectedBusinessEventId);
        }

        [Fact]
        public void GeneralJournal_ReversingAnEventWithConnectedEvents_OrConnectingToAReversedEvent_IsRefused()
        {
            var connectedTo = Journals.InsertItem(NewEntry("GJ0601"));
            Journals.InsertItem(NewEntry("GJ0602", connectedTo.Id));
            // Reversing GJ0601 is refused while GJ0602 is connected to it.
            AssertRefused(() => Journals.InsertItem(Journals.GetReversal(Journals.GetItemById(connectedTo.Id))),
                ValidationCodes.Error_4248_ReversalEventRecordHasConnectedEvents);

            var reversed = Journals.InsertItem(NewEntry("GJ0603"));
            // GJ0603 has no connected events, so its reversal saves. After that, no new event may
            // connect to it.
            Journals.InsertItem(Journals.GetReversal(Journals.GetItemById(reversed.Id)));
            AssertRefused(() => Journals.InsertItem(NewEntry("GJ0604", reversed.Id)),
                ValidationCodes.Error_4247_EventRecordHasReversingEvent);
        }

        [Fact]
        public void GeneralJournal_ForeignWithAnotherCurrencysCode_IsRefused()
        {
            // Adds a NOK currency at rate 7 so that the entry can name a currency id that exists.
            var currencyId = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile)
                .InsertItem(new Currency { Code = "NOK", Name = "Krone", CurrencySymbol = "kr", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 7m, RetrievedExchangeRate = 7m }).Id;
            var entry = NewEntry("GJ0701");
            entry.ForeignCurrencyId = currencyId;
            // The code SEK does not match the NOK currency that the id points to, and this
            // mismatch is what the rule refuses.
            entry.ForeignCurrencyCode = "SEK";
            entry.CurrencyExchangeRate = 7m;

            AssertRefused(() => Journals.InsertItem(entry), ValidationCodes.Error_3127_InvalidForeignCurrencyCode);
        }

        /// <summary>
        /// Turns category tracking on and sets what a missing category leads to, writing straight
        /// to the single preferences row.
        /// </summary>
        private void RequireCategories(PreferencesUseCategoryTrackingAction action)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var preferences = uow.GetTable<CompanyPreferences>().Single();
                preferences.TrackCategories = true;
                preferences.RequireCategory = action;
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void GeneralJournal_WithoutACategory_IsRefusedWhenCategoriesMustBeGiven_WithOneItIsSaved()
        {
            var categories = _file.Application.CreateService<ICategoryService>(_file.CompanyFile);
            var category = categories.GetNewItem();
            category.Identifier = "EST";
            category.Name = "East branch";
            var categoryId = categories.InsertItem(category).Id;
            // DisplayError makes a missing category an error. The finally block sets the action
            // back to Prompt so that later tests on the shared file are not refused.
            RequireCategories(PreferencesUseCategoryTrackingAction.DisplayError);
            try
            {
                var entry = NewEntry("GJ0901");
                AssertRefused(() => Journals.InsertItem(entry), ValidationCodes.Error_4235_MissingCategory);

                // The same entry object is saved again, now with the category. The refused save
                // stored nothing.
                entry.CategoryId = categoryId;
                Assert.Equal(categoryId, Journals.GetItemById(Journals.InsertItem(entry).Id).CategoryId);
            }
            finally
            {
                RequireCategories(PreferencesUseCategoryTrackingAction.Prompt);
            }
        }

        [Fact]
        public void GeneralJournal_ChangedAfterItsLineIsReconciled_ComesBackWithTheReconciledWarning()
        {
            var saved = Journals.InsertItem(NewEntry("GJ0801"));
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The event's lines sit under journal transactions whose BusinessEventID is the
                // event's Id. Those transaction ids are collected first, and then one of their
                // lines gets a reconciled date.
                var transactionIds = uow.GetTable<JournalTransaction>().Where(t => t.BusinessEventID == saved.Id).Select(t => t.RecordID).ToList();
                uow.GetTable<JournalLine>().First(l => transactionIds.Contains(l.JournalTransaction.RecordID)).ReconciledDate = new DateTime(2026, 8, 31);
                uow.SubmitChanges();
            }
            var entry = Journals.GetItemById(saved.Id);
            entry.Memo = "changed";

            // A reconciled line does not block the update. UpdateItem still returns the event and
            // reports the rule as a Warning through results.
            Assert.NotNull(Journals.UpdateItem(entry, out var results));
            Assert.Contains(results, r => r.Severity == Severity.Warning
                && r.Code == ValidationCodes.Error_4244_ChangingTransactionCategoryWillUndoReconciledJournalEntry);
        }

        [Fact]
        public void SaleOrder_ForACustomerOnHoldIsRefused_ForAnotherCustomerItIsSaved()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            // The tax code ids let the card save, and IsOnHold is the only setting the order's
            // refusal depends on.
            customer.SellingDetails.IsOnHold = true;
            customer.CompanyName = "Held Customer";
            var customerId = cards.InsertItem(customer).Id;
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 8, 4);
            order.EventId = "SO0501";
            order.CardId = customerId;
            var line = orders.GetNewItemLine();
            line.AccountId = OrderQuote.OrderTestData.IncomeAccount(_file);
            line.UnitCount = 1;
            line.UnitAmount.Value = 40m;
            line.Amount.Value = 40m;
            order.Lines.Add(line);

            AssertRefused(() => orders.InsertItem(order), ValidationCodes.CardIsOnHold);

            // The same order object is tried again with a different customer and nothing else
            // changed, so the hold is what caused the first refusal.
            order.CardId = _file.NewCustomer("Customer In Good Standing", 0m);
            Assert.True(orders.InsertItem(order).Id > 0);
        }

        [Fact]
        public void SaleOrder_InAForeignCurrency_OnAConsolidatedTaxCode_IsRefused()
        {
            int groupCodeId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The consolidated tax code is inserted straight into the data context. Its Id is
                // read only after SubmitChanges has written the row.
                var group = new TaxCode { Code = "GRP", Description = "Group", TaxCodeType = (short)TaxCodeType.Consolidated,
                    CalculationMethod = TaxCodeCalculationMethod.BasicConsolidated, RoundingMethod = "RoundMoney" };
                uow.GetTable<TaxCode>().InsertOnSubmit(group);
                uow.SubmitChanges();
                groupCodeId = group.Id;
            }
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 8, 4);
            order.EventId = "SO0601";
            order.ForeignCurrencyId = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile)
                .InsertItem(new Currency { Code = "DKK", Name = "Krone", CurrencySymbol = "kr", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 5m, RetrievedExchangeRate = 5m }).Id;
            // The order is in DKK at rate 5, so the consolidated tax code on its line is refused.
            order.CurrencyExchangeRate = 5m;
            var line = (SaleOrderItemLine)orders.GetNewItemLine();
            line.AccountId = OrderQuote.OrderTestData.IncomeAccount(_file);
            line.UnitCount = 1;
            line.UnitAmount.Value = 40m;
            line.Amount.Value = 40m;
            // The line's tax transaction points at the consolidated code, dated the same day as
            // the order.
            line.TaxTransaction = new TaxTransaction { TaxCodeId = groupCodeId, IsCollected = true, Date = order.DateOccurred };
            order.Lines.Add(line);

            AssertRefused(() => orders.InsertItem(order), ValidationCodes.Error_4268_Invalid_Tax_Code_For_Foreign_Trans);
        }

        [Fact]
        public void PurchaseOrder_WithAnotherOrdersNumberIsRefused_WhenDuplicateNumbersAreChecked()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var preferences = uow.GetTable<CompanyPreferences>().Single();
                // With duplicate checking set to EventIdOnly, purchase orders with matching event
                // ids are refused. These preferences stay set for the rest of the class's tests.
                preferences.WarnDuplicatePO = true;
                preferences.DuplicatePurchaseWarningType = PreferencesWarnForDuplicateOnPurchasesAction.EventIdOnly;
                uow.SubmitChanges();
            }
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            // Builds an unsaved one-line order under the given event id: 2 units at 15, 30 in all,
            // on account 22.
            IPurchaseOrder NewOrder(string eventId)
            {
                var order = orders.GetNewItem();
                order.DateOccurred = new DateTime(2026, 3, 2);
                order.EventId = eventId;
                var line = orders.GetNewItemLine();
                line.UnitCount = 2;
                line.UnitAmount.Value = 15m;
                line.Amount.Value = 30m;
                line.AccountId = 22;
                order.Lines.Add(line);
                return order;
            }
            orders.InsertItem(NewOrder("PO0501"));

            // PO0501 is already saved, so a second order with that number is refused.
            AssertRefused(() => orders.InsertItem(NewOrder("PO0501")), ValidationCodes.ERR_BUSINESSTRANS_EQUALEVENTSOURCE);

            // A different number, PO0502, saves under the same preferences.
            Assert.True(orders.InsertItem(NewOrder("PO0502")).Id > 0);
        }
    }
}
