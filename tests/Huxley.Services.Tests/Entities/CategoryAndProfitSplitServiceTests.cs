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

            // Identifier lookup ignores case: "nth" finds "NTH".
            Assert.Equal("North branch", service.GetCategoryByIdentifier("nth").Name);
            // Inserting a category is expected to turn on TrackCategories in the preferences.
            var preferences = (IIntCompanyPreferences)_file.Application
                .CreateService<ICompanyPreferencesService>(_file.CompanyFile).GetPreferences();
            Assert.True(preferences.TrackCategories);
        }

        [Fact]
        public void UsedAccounts_OfProfitSplits_ComeWithTheirParentAccounts()
        {
            // Relies on the company file having equity accounts, one of whose parents is also
            // equity. First throws otherwise.
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems()
                .Where(a => a.AccountType == AccountType.Equity).ToList();
            var used = accounts.First(a => a.ParentAccountId.HasValue && accounts.Any(p => p.Id == a.ParentAccountId));
            var split = new ProfitSplit { EffectiveDate = new DateTime(2026, 7, 1), CompanyType = ProfitSplitCompanyType.Partnership };
            split.ProfitSplitAllocation.Add(new ProfitSplitAllocation { LineNumber = 1, CurrentEarningsAccountRecordId = used.Id, AllocationValue = 100m });
            var service = _file.Application.CreateService<IProfitSplitService>(_file.CompanyFile);
            service.InsertItem(split);

            var ids = service.GetAllUsedAccounts().Select(a => a.Id).ToList();
            Assert.Contains(used.Id, ids);
            // The parent account is reported as used, though the split refers only to its child.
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

            // Allocations are sorted by line number before comparing, so read order does not
            // matter: 60 then 40.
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
            // A balance and a cache row are seeded directly for the new category so the delete has
            // rows to remove.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(new CategoryBalance { CategoryId = id, AccountId = 1 },
                             new CategoryCache { CategoryId = id, AccountId = 1, Year = 2026, Month = 11 });
                uow.SubmitChanges();
            }

            // Deleting the category must also delete its balances and caches.
            service.DeleteItem(id);

            Assert.DoesNotContain(_file.Application.CreateService<ICategoryBalanceService>(_file.CompanyFile).GetAllItems(), b => ((CategoryBalance)b).CategoryId == id);
            Assert.DoesNotContain(_file.Application.CreateService<ICategoryCacheService>(_file.CompanyFile).GetAllItems(), c => ((CategoryCache)c).CategoryId == id);
        }
    }
}
