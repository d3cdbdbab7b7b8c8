using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class SaleOrderServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleOrderServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InsertItem_SavesTheOrderWithItsLinesInOrder()
        {
            var service = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "SO0001";
            var header = service.GetNewHeaderLine();
            header.Description = "Parts";
            var line = service.GetNewItemLine();
            line.Description = "Widgets";
            line.AccountId = _file.IncomeAccount();
            line.UnitCount = 4;
            line.UnitAmount.Value = 25m;
            line.Amount.Value = 100m;
            order.Lines.Add(header);
            order.Lines.Add(line);

            var saved = service.InsertItem(order);

            var read = service.GetItemById(saved.Id);
            Assert.Equal("SO0001", read.EventId);
            Assert.Equal(new[] { "Parts", "Widgets" }, read.Lines.Select(l => ((IOrderVoucherLineBase)l).Description));
            Assert.Equal(100m, read.Amount.Value);
        }
    
        [Fact]
        public void DeleteInvoiceReferences_UnlinksTheBackOrderFromTheDeletedSale()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<SaleOrder>().InsertOnSubmit(new SaleOrder { EventId = "BO0001", BackOrderedEventId = 77 });
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<ISAPISaleOrderService>(_file.CompanyFile);
            Assert.Equal("BO0001", service.GetSaleOrdersByBackOrderSaleEventId(77).EventId);

            using (var ds = _file.CompanyFile.GetNewUnitOfWork())
            {
                service.DeleteInvoiceReferences(ds, 77);
                ds.SubmitChanges();
            }

            Assert.Null(service.GetSaleOrdersByBackOrderSaleEventId(77));
        }
    }
}
