/*
 * Extension methods on the test company file for the receive-item tests. One finds the first
 * postable detail account of a given type, and two read the file's default accrual and payables
 * accounts. The rest create a stocked and purchased item, a one-line purchase order for it and a
 * saved receipt of that order. NewStockItem and NewOrder both take their asset account from
 * DetailAccount, so items and order lines post to the same account.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace Huxley.Services.Tests.Accounting
{
    /// <summary>Stock items, purchase orders and the accounts a receipt of items needs, on a test company file.</summary>
    internal static class ReceiveItemTestData
    {
        /// <summary>
        /// First throws if no postable detail account of the type exists. Which account is chosen
        /// depends on the order GetDetailAccounts returns.
        /// </summary>
        public static int DetailAccount(this TestCompanyFile file, AccountType type) =>
            file.Service<IAccountService>().GetDetailAccounts().First(a => a.AccountType == type && a.IsPostable).Id;

        /// <summary>The items-received-not-invoiced (and accruals switch) account a new file links.</summary>
        public static int Accrual(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.ItemsReceivedNotInvoicedAccount).AccountId.Value;

        /// <summary>The payables (trade creditors) account a new file links, the bills' account.</summary>
        public static int Payables(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.AccountsPayable).AccountId.Value;

        public static int NewStockItem(this TestCompanyFile file, string number)
        {
            var items = file.Service<IItemService>();
            var item = items.GetNewItem();
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            // The item is made inventoried and then purchased, and each Make call returns the item
            // that the following lines keep using.
            item = items.MakePurchased(items.MakeInventoried(item, true), true);
            item.AssetAccountId = file.DetailAccount(AccountType.Asset);
            // The file is expected to have a tax code with code GST.
            item.PurchasedItem.BuyTaxCodeId = file.Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            return items.InsertItem(item).Id;
        }

        public static IPurchaseOrder NewOrder(this TestCompanyFile file, string number, int itemId, decimal units, decimal unitCost)
        {
            var orders = file.Service<IPurchaseOrderService>();
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 1);
            order.EventId = number;
            var line = orders.GetNewItemLine();
            line.ItemId = itemId;
            line.LocationId = file.Service<ILocationService>().GetDefaultLocationId();
            line.UnitCount = units;
            line.UnitAmount.Value = unitCost;
            // The line amount is units times cost, so 4 at 5 gives 20.
            line.Amount.Value = units * unitCost;
            line.AccountId = file.DetailAccount(AccountType.Asset);
            order.Lines.Add(line);
            return orders.InsertItem(order);
        }

        /// <summary>The order's items received and saved.</summary>
        public static IReceiveItemEvent Receive(this TestCompanyFile file, IPurchaseOrder order)
        {
            var receipts = file.Service<IReceiveItemEventService>();
            // Builds the receipt from the order and saves it in one step, returning the saved
            // receipt.
            return receipts.InsertItem(receipts.GetNewReceiveItemFromPurchaseOrder(order));
        }
    }
}
