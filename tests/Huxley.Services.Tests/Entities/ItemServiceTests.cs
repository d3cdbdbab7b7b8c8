using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class ItemServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ItemServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IItemService Service
        {
            get { return _file.Application.CreateService<IItemService>(_file.CompanyFile); }
        }

        [Fact]
        public void SoldItem_IsSaved_ReadBackByNumber_AndDeleted()
        {
            var item = Service.GetNewItem();
            item.ItemNumber = "WID-1";
            item.Name = "Widget";
            item = Service.MakeSold(item, true);
            item.SoldItem.BaseSellingPrice = 12.50m;
            item = Service.InsertItem(item);

            var saved = Service.GetItemByNumber("WID-1");
            Assert.True(saved.IsSold);
            Assert.False(saved.IsInventoried);
            Assert.Equal(12.50m, Service.GetDefaultPriceForItem(saved.SoldItem));
            Assert.Contains(Service.GetAllItems(), i => i.ItemNumber == "WID-1");

            Service.DeleteItem(saved.Id);
            Assert.Null(Service.GetItemByNumber("WID-1"));
        }
    }
}
