/*
 * Saves bills through the purchase service and checks what the bill rules refuse or warn about.
 * NewBill gives each bill a date, the payables account and a supplier card but no lines, so each
 * test adds the lines it needs. The first two tests change company preferences through
 * SetPreferences before saving, and those changes stay in the shared company file for later tests.
 * Warnings come back through the InsertItem overload with an out parameter while the bill is still
 * saved; the overload without it throws HuxleyValidationException on errors.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Huxley.Services.Tests.Accounting;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The bill rules (PurchaseEventRuleCollection) through the purchase service's save.
    /// </summary>
    public class PurchaseEventSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseEventSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IPurchaseEventService Purchases => _file.Service<IPurchaseEventService>();

        private IPurchaseEvent NewBill(string eventId, int supplierId)
        {
            var bill = Purchases.GetNewItem();
            bill.EventId = eventId;
            bill.DateOccurred = new DateTime(2026, 9, 14);
            bill.AccountId = _file.Payables();
            bill.CardId = supplierId;
            return bill;
        }

        [Fact]
        public void Bill_WithAnotherBillsSupplierInvoiceNumber_IsSavedWithTheDuplicateWarning_AnotherNumberWithout()
        {
            var preferencesService = _file.Service<ICompanyPreferencesService>();
            // The cast gives a CompanyPreferences whose flags can be set. Here it turns on the
            // duplicate warning, checked against supplier invoice numbers only.
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            preferences.WarnDuplicatePO = true;
            preferences.DuplicatePurchaseWarningType = PreferencesWarnForDuplicateOnPurchasesAction.SupplierInvoiceOnly;
            preferencesService.SetPreferences(preferences);
            var supplierId = _file.NewSupplier("Invoice Supplier", "SUP-INV");
            // Every bill from this factory has one 30.00 expense line, so only the event id and
            // the supplier invoice number differ.
            Func<string, string, IPurchaseEvent> bill = (eventId, invoice) =>
            {
                var b = NewBill(eventId, supplierId);
                b.ReferenceForCard = invoice;
                var line = Purchases.GetNewLine();
                line.AccountId = _file.DetailAccount(AccountType.Expense);
                line.Amount.Value = 30m;
                b.Lines.Add(line);
                return b;
            };
            Purchases.InsertItem(bill("PBD001", "INV-500"));

            // PBD002 repeats INV-500 from PBD001, so it is saved with a single Warning.
            Assert.True(Purchases.InsertItem(bill("PBD002", "INV-500"), out var warned).Id > 0);
            var result = (ValidationResult)Assert.Single(warned);
            Assert.Equal((Severity.Warning, ValidationCodes.ValidationDuplicateSupplierInvoiceId), (result.Severity, result.Code));
            // The warning's parameters are the repeated invoice number and the event id of the
            // bill that already had it.
            Assert.Equal(new object[] { "INV-500", "PBD001" }, result.Parameters);

            // A new invoice number gives no results at all.
            Purchases.InsertItem(bill("PBD003", "INV-501"), out var none);
            Assert.Empty(none);
        }

        [Fact]
        public void Bill_OnGstFromASupplierWithoutAnAbn_ComesBackWithTheAbnWarningOver75_NotAt70()
        {
            var preferencesService = _file.Service<ICompanyPreferencesService>();
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            preferences.WarnVendorHasNoABN = true;
            preferencesService.SetPreferences(preferences);
            var supplierId = _file.NewSupplier("No Abn Supplier", "SUP-NOABN");
            var gst = _file.Service<ITaxCodeService>().GetTaxCodeByCode("GST");
            // An amount of 100 expects the missing-ABN warning and 70 does not. The event id is
            // built from the amount, giving PBA100 and PBA70.
            foreach (var (amount, warned) in new[] { (100m, true), (70m, false) })
            {
                var bill = NewBill("PBA" + amount, supplierId);
                var line = Purchases.GetNewLine();
                line.AccountId = _file.DetailAccount(AccountType.Expense);
                line.Amount.Value = amount;
                bill.Lines.Add(line);

                Purchases.InsertItem(Purchases.SetTax(bill, 0, gst), out var results);

                Assert.Equal(warned, results.Any(r => r.Severity == Severity.Warning && r.Code == ValidationCodes.ValidationTaxAuthorityIdentifierIsRequired));
            }
        }

        [Fact]
        public void Bill_OfServiceAndMiscellaneousLinesIsRefused_OfMiscellaneousLinesOnlyIsSaved()
        {
            var bill = NewBill("PBL001", _file.NewSupplier("Layout Supplier", "SUP-LAY"));
            // A miscellaneous line and an ordinary line are mixed on one bill, which the layout
            // rule refuses.
            foreach (var line in new IPurchaseEventLine[] { Purchases.GetNewMiscellaneousLine(), Purchases.GetNewLine() })
            {
                line.AccountId = _file.DetailAccount(AccountType.Expense);
                line.Amount.Value = 12m;
                bill.Lines.Add(line);
            }

            var refused = Assert.Throws<HuxleyValidationException>(() => Purchases.InsertItem(bill));
            Assert.Equal(ValidationCodes.ValidationPurchaseLayoutNotValid, Assert.Single(refused.Results).Code);

            // Index 1 is the ordinary line added second, so removing it leaves the miscellaneous
            // line on its own.
            bill.Lines.RemoveAt(1);
            Assert.True(Purchases.InsertItem(bill).Id > 0);
        }

        [Fact]
        public void ItemBill_ReturningMoreUnitsThanInStock_OrLeavingValueWithNoUnits_IsRefused_AFullReturnAtCostIsSaved()
        {
            var supplierId = _file.NewSupplier("Stock Supplier", "SUP-STK");
            var itemId = _file.NewStockItem("STK-1");
            // Builds a one-line item bill. The unit price is the amount divided by the units, so
            // units must not be zero; negative units and amount make a return.
            Func<string, decimal, decimal, IPurchaseEvent> bill = (eventId, units, amount) =>
            {
                var b = NewBill(eventId, supplierId);
                var line = Purchases.GetNewItemLine();
                line.ItemId = itemId;
                line.LocationId = _file.Service<ILocationService>().GetDefaultLocationId();
                line.UnitCount = units;
                line.UnitAmount.Value = amount / units;
                line.Amount.Value = amount;
                line.AccountId = _file.DetailAccount(AccountType.Asset);
                b.Lines.Add(line);
                return b;
            };
            // Buys 2 units for 20.00, the stock the returns below act on.
            Purchases.InsertItem(bill("PBS001", 2m, 20m));

            // Returning 3 of the 2 units on hand would take the quantity below zero. The error is
            // tied to Lines, and only the Error-severity result is checked.
            var tooMany = Assert.Throws<HuxleyValidationException>(() => Purchases.InsertItem(bill("PBS002", -3m, -30m)));
            var result = tooMany.Results.Single(r => r.Severity == Severity.Error);
            Assert.Equal((ValidationCodes.ValidationInventoryMovementTotalQuantityIsLessThanZero, "Lines"), (result.Code, result.PropertyName));

            // Returning both units for 15.00 would leave 5.00 of value on no units.
            var valueLeft = Assert.Throws<HuxleyValidationException>(() => Purchases.InsertItem(bill("PBS002", -2m, -15m)));
            Assert.Equal(ValidationCodes.ValidationTransactionEventCannotProduceInventoryMovementHasValueNoItems, valueLeft.Results.Single(r => r.Severity == Severity.Error).Code);

            // Returning both units at their 20.00 cost empties the stock, leaving 0 on hand. The
            // event id refused twice above is still free because the refusals stored nothing.
            Purchases.InsertItem(bill("PBS002", -2m, -20m));
            Assert.Equal(0, _file.Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
        }
    }
}
