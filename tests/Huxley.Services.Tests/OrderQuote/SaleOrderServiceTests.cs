using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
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
        public void InsertItem_OfAnOrderWithAGstLine_SavesTheOrderWithItsTax()
        {
            var service = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 2);
            order.EventId = "SO0010";
            var line = service.GetNewItemLine();
            line.AccountId = _file.IncomeAccount();
            line.UnitCount = 1;
            line.UnitAmount.Value = 100m;
            line.Amount.Value = 100m;
            order.Lines.Add(line);
            var gst = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST");

            var saved = service.InsertItem(service.SetTax(order, 0, gst));

            Assert.Equal(10m, service.GetItemById(saved.Id).EffectiveTaxAmount.Value);
        }

        [Fact]
        public void DeleteItem_RemovesAnUnpaidOrder_AndRefusesOnePaidOn()
        {
            var service = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "SO0002";
            var line = service.GetNewItemLine();
            line.AccountId = _file.IncomeAccount();
            line.UnitCount = 1;
            line.UnitAmount.Value = 50m;
            line.Amount.Value = 50m;
            order.Lines.Add(line);
            var saved = service.InsertItem(order);
            int paidId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var paid = new SaleOrder { EventId = "SO0003", PaidToDateValue = 10m };
                uow.GetTable<SaleOrder>().InsertOnSubmit(paid);
                uow.SubmitChanges();
                paidId = paid.Id;
            }

            service.DeleteItem(saved.Id);
            var refused = Assert.Throws<HuxleyValidationException>(() => service.DeleteItem(paidId));

            Assert.Null(service.GetItemById(saved.Id));
            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.EventReferredToByOtherEvent);
            Assert.NotNull(service.GetItemById(paidId));
        }

        [Fact]
        public void AnInvoiceMadeFromTheOrder_RefersToIt_LeavesItToBeBackOrdered_AndItsDeleteFreesTheBackOrder()
        {
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "SO0004";
            order.CardId = _file.NewCustomer("CUS-SO4");
            var line = orders.GetNewItemLine();
            line.AccountId = _file.IncomeAccount();
            line.UnitCount = 1;
            line.UnitAmount.Value = 80m;
            line.Amount.Value = 80m;
            order.Lines.Add(line);
            order = orders.InsertItem(order);

            var sale = sales.GetSaleEvent(orders.GetItemById(order.Id));
            sale.EventId = "IV0004";
            sale.DateOccurred = new DateTime(2026, 8, 9);
            sale.AccountId = 11;
            sale = sales.InsertItem(sale);

            Assert.Equal(order.Id, sales.GetItemById(sale.Id).SourceSaleOrderId);
            Assert.Equal(80m, sales.GetItemById(sale.Id).Amount.Value);
            Assert.Equal(SaleOrderStatus.ToBeBackOrdered, orders.GetItemById(order.Id).Status);

            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<SaleOrder>().Single(o => o.RecordID == order.Id).BackOrderedEventId = sale.Id;
                uow.SubmitChanges();
            }
            _file.SetChangeableTransactions(true);
            sales.DeleteItem(sale.Id);

            Assert.Null(orders.GetItemById(order.Id).BackOrderedEventId);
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
