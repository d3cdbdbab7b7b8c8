using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class PurchaseOrderServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseOrderServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InsertItem_SavesTheOrderWithItsItemLineAndMovesThePurchaseNumbers()
        {
            var service = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "PO0001";
            var line = service.GetNewItemLine();
            line.Description = "Paper";
            line.UnitCount = 4;
            line.UnitAmount.Value = 20m;
            line.Amount.Value = 80m;
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            order.Lines.Add(line);

            var saved = service.InsertItem(order);

            var read = service.GetItemById(saved.Id);
            Assert.Equal("PO0001", read.EventId);
            var readLine = Assert.IsAssignableFrom<IPurchaseOrderItemLine>(read.Lines.Single());
            Assert.Equal("Paper", readLine.Description);
            Assert.Equal(4m, readLine.UnitCount);
            Assert.Equal(80m, read.Amount.Value);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.Equal(1, uow.GetTable<IdentifierSequence>().Where(q => q.SequenceType == IdentifierSequenceEventType.PurchaseOrderNumber).Select(q => q.SequenceNumber.LastNumber).Single());
            }
        }
    }
}
