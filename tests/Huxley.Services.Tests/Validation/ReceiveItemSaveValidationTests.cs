/*
 * Checks that the receive-item service's save refuses a receipt built from a purchase order when
 * one of its lines breaks a rule, and that it accepts the receipt once the line is corrected. Each
 * test makes its own order and stock item with distinct codes, because xUnit's class fixture gives
 * one TestCompanyFile to every test in the class. The category test changes company preferences
 * through a raw data context, and it must put them back before the final save.
 */
using System.Linq;
using Huxley.Services.Tests.Accounting;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    public class ReceiveItemSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ReceiveItemSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void ReceiveItems_MoreUnitsThanOrderedAreRefused_TheOrderedUnitsAreSaved()
        {
            var order = _file.NewOrder("PO0301", _file.NewStockItem("VAL-1"), 2m, 4m);
            var service = _file.Service<IReceiveItemEventService>();
            var receipt = service.GetNewReceiveItemFromPurchaseOrder(order);
            // The order's single line is received at 3 units, one more than the 2 units accepted
            // at the end, so the save throws with FromPurchaseOrderUnitCountExceeded at Error
            // severity.
            receipt.Lines.Single().UnitCount = 3m;

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(receipt));
            var result = refused.Results.Single(r => r.Code == ValidationCodes.FromPurchaseOrderUnitCountExceeded);
            Assert.Equal(Severity.Error, result.Severity);

            // The same receipt object is reused: lowering the count to 2 clears the breach, and
            // the insert returns a positive Id.
            receipt.Lines.Single().UnitCount = 2m;
            Assert.True(service.InsertItem(receipt).Id > 0);
        }
    
        [Fact]
        public void InventoryEvent_WithoutACategoryIsRefused_WhenCategoriesAreRequired()
        {
            var order = _file.NewOrder("PO0302", _file.NewStockItem("VAL-2"), 1m, 4m);
            var service = _file.Service<IReceiveItemEventService>();
            var receipt = service.GetNewReceiveItemFromPurchaseOrder(order);
            // Nothing here sets a category on the receipt, so with categories required the save
            // fails on BaseInventoryTrackCategoryOnRequired.
            RequireCategories(true);
            try
            {
                var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(receipt));
                Assert.Equal(Severity.Error, refused.Results.Single(r => r.Code == ValidationCodes.BaseInventoryTrackCategoryOnRequired).Severity);
            }
            finally
            {
                // The reset is in finally so that a failing assertion cannot leave categories
                // required for the other tests sharing the fixture; the unchanged receipt then
                // saves.
                RequireCategories(false);
            }

            Assert.True(service.InsertItem(receipt).Id > 0);
        }

        [Fact]
        public void InventoryLine_AtALocationThatDoesNotExistIsRefused()
        {
            var order = _file.NewOrder("PO0303", _file.NewStockItem("VAL-3"), 1m, 4m);
            var service = _file.Service<IReceiveItemEventService>();
            var receipt = service.GetNewReceiveItemFromPurchaseOrder(order);
            // No location is expected to exist at id 999, and the refusal only has to include a
            // LocationId result among possibly several, hence Contains rather than Single.
            receipt.Lines.Single().LocationId = 999;

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(receipt));

            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.ErrorLocationDoesNotExist && r.PropertyName == "LocationId");
        }

        /// <summary>
        /// Writes TrackCategories and RequireCategory on the first CompanyPreferences row straight
        /// through the data context, outside the services: true gives Required and false gives
        /// Prompt. SubmitChanges runs inside the using block, so the change is committed before the
        /// context is disposed.
        /// </summary>
        private void RequireCategories(bool required)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var preferences = uow.GetTable<CompanyPreferences>().First();
                preferences.TrackCategories = required;
                preferences.RequireCategory = required ? PreferencesUseCategoryTrackingAction.Required : PreferencesUseCategoryTrackingAction.Prompt;
                uow.SubmitChanges();
            }
        }
    }
}
