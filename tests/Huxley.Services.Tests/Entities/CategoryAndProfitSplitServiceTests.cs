/*
 * Tests categories and profit splits on the shared fixture. The category tests cover saving and
 * finding a category, turning on category tracking, deleting a category with its balances and
 * caches, and refusing to delete a required category that a payment uses. The profit split tests
 * check that a saved split's allocations and used accounts can be read back. The refusal test
 * changes a company preference and restores it in finally, since other tests share the same file.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class CategoryAndProfitSplitServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CategoryAndProfitSplitServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void FirstCategory_IsSaved_FoundByIdentifier_AndTurnsOnCategoryTracking()
        {
            var service = _file.Application.CreateService<ICategoryService>(_file.CompanyFile);
            var category = service.GetNewItem();
            category.Identifier = "NTH";
            category.Name = "North branch";
            service.InsertItem(category);

            // The category is saved as NTH and found as nth, so identifier lookup is expected to
            // ignore case.
            Assert.Equal("North branch", service.GetCategoryByIdentifier("nth").Name);
            // The preferences are read through the IIntCompanyPreferences cast, and saving a
            // category must have switched TrackCategories on.
            var preferences = (IIntCompanyPreferences)_file.Application
                .CreateService<ICompanyPreferencesService>(_file.CompanyFile).GetPreferences();
            Assert.True(preferences.TrackCategories);
        }

        [Fact]
        public void UsedAccounts_OfProfitSplits_ComeWithTheirParentAccounts()
        {
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems()
                .Where(a => a.AccountType == AccountType.Equity).ToList();
            // Picks an equity account whose parent is also in the equity list, so the
            // used-accounts result can be checked for both accounts.
            var used = accounts.First(a => a.ParentAccountId.HasValue && accounts.Any(p => p.Id == a.ParentAccountId));
            var split = new ProfitSplit { EffectiveDate = new DateTime(2026, 7, 1), CompanyType = ProfitSplitCompanyType.Partnership };
            split.ProfitSplitAllocation.Add(new ProfitSplitAllocation { LineNumber = 1, CurrentEarningsAccountRecordId = used.Id, AllocationValue = 100m });
            var service = _file.Application.CreateService<IProfitSplitService>(_file.CompanyFile);
            service.InsertItem(split);

            var ids = service.GetAllUsedAccounts().Select(a => a.Id).ToList();
            Assert.Contains(used.Id, ids);
            // The parent must appear among the used accounts even though no allocation names it
            // directly.
            Assert.Contains(used.ParentAccountId.Value, ids);
        }

        [Fact]
        public void ProfitSplit_ReadBackById_HasItsAllocations()
        {
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems()
                .Where(a => a.AccountType == AccountType.Equity).Select(a => a.Id).Take(2).ToList();
            var service = _file.Application.CreateService<IProfitSplitService>(_file.CompanyFile);
            var split = (ProfitSplit)service.GetNewItem();
            split.EffectiveDate = new DateTime(2027, 7, 1);
            split.CompanyType = ProfitSplitCompanyType.Partnership;
            split.ProfitSplitAllocation.Add(new ProfitSplitAllocation { LineNumber = 1, CurrentEarningsAccountRecordId = accounts[0], AllocationValue = 60m });
            split.ProfitSplitAllocation.Add(new ProfitSplitAllocation { LineNumber = 2, CurrentEarningsAccountRecordId = accounts[1], AllocationValue = 40m });
            var id = service.InsertItem(split).Id;

            var read = service.GetItemById(id);

            // Allocations are ordered by line number before the comparison, so the check does not
            // depend on the order they are read back in.
            Assert.Equal(new[] { 60m, 40m }, read.ProfitSplitAllocations.OrderBy(a => a.LineNumber).Select(a => a.AllocationValue));
        }

            [Fact]
        public void DeletingACategory_DeletesItsBalancesAndCaches()
        {
            var service = _file.Application.CreateService<ICategoryService>(_file.CompanyFile);
            var category = service.GetNewItem();
            category.Identifier = "STH";
            category.Name = "South branch";
            var id = service.InsertItem(category).Id;
            // A balance row and a cache row for the new category are written straight through the
            // data context, so the delete has dependent rows to remove.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(new CategoryBalance { CategoryId = id, AccountId = 1 },
                             new CategoryCache { CategoryId = id, AccountId = 1, Year = 2026, Month = 11 });
                uow.SubmitChanges();
            }

            // Deleting the category must remove both dependent rows. The checks below look for
            // them through their own services.
            service.DeleteItem(id);

            Assert.DoesNotContain(_file.Application.CreateService<ICategoryBalanceService>(_file.CompanyFile).GetAllItems(), b => ((CategoryBalance)b).CategoryId == id);
            Assert.DoesNotContain(_file.Application.CreateService<ICategoryCacheService>(_file.CompanyFile).GetAllItems(), c => ((CategoryCache)c).CategoryId == id);
        }

        [Fact]
        public void RequiredCategory_UsedByABillPayment_IsNotDeleted()
        {
            var service = _file.Application.CreateService<ICategoryService>(_file.CompanyFile);
            var category = service.GetNewItem();
            category.Identifier = "PAY";
            category.Name = "Payments branch";
            var categoryId = service.InsertItem(category).Id;
            var purchases = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Accounting.IPurchaseEventService>(_file.CompanyFile);
            var bill = purchases.GetNewItem();
            bill.DateOccurred = new DateTime(2026, 9, 10);
            bill.AccountId = Huxley.Services.Tests.Accounting.ReceiveItemTestData.Payables(_file);
            bill.CardId = _file.NewSupplier("Category Supplier", "SUP-CAT");
            var line = purchases.GetNewLine();
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense && a.IsPostable).Id;
            line.Amount.Value = 100m;
            bill.Lines.Add(line);
            // A bill of 100 on a postable expense account is saved with the GST code applied
            // through SetTax, giving the payment below a bill to settle.
            var saved = purchases.InsertItem(purchases.SetTax(bill, 0, _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST")));
            var payBills = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Accounting.IPayBillEventService>(_file.CompanyFile);
            var payment = payBills.GetNewItem();
            payment.DateOccurred = new DateTime(2026, 9, 21);
            payment.CardId = saved.CardId;
            payment.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Bank && a.IsPostable).Id;
            ((VALNEVIK.Huxley.Services.API.Events.ISAPIPayBillEvent)payment).CategoryId = categoryId;
            payment.Amount.Value = 110m;
            var paymentLine = payBills.GetNewEventLine();
            paymentLine.PurchaseEventId = saved.Id;
            paymentLine.AccountId = Huxley.Services.Tests.Accounting.ReceiveItemTestData.Payables(_file);
            // The payment and its single line both carry 110, applied to the saved bill through
            // PurchaseEventId.
            paymentLine.Amount.Value = 110m;
            payment.Lines.Add(paymentLine);
            payBills.InsertItem(payment);
            var preferencesService = _file.Application.CreateService<ICompanyPreferencesService>(_file.CompanyFile);
            var preferences = (IIntCompanyPreferences)preferencesService.GetPreferences();
            var required = preferences.RequireCategory;
            // Once categories are required, a category in use by the payment cannot be deleted,
            // and the delete fails with CantDeleteCategoryInUse.
            preferences.RequireCategory = VALNEVIK.Huxley.API.Enums.PreferencesUseCategoryTrackingAction.Require;
            preferencesService.SetPreferences(preferences);
            try
            {
                var error = Assert.Throws<VALNEVIK.Huxley.API.HuxleyValidationException>(() => service.DeleteItem(categoryId));

                Assert.Contains(error.Results, r => r.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.CantDeleteCategoryInUse);
            }
            finally
            {
                // The former RequireCategory setting is restored even when the assertion fails, so
                // other tests see the fixture's usual preference.
                preferences.RequireCategory = required;
                preferencesService.SetPreferences(preferences);
            }
        }
    }
}
