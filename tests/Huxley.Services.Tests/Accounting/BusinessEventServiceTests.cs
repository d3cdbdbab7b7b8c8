/*
 * Saves a transfer-money event through its own service and reads it back through the general
 * business-event service. The generic lookup must return an object of the transfer kind that
 * carries the saved amount. The transfer-specific lookup is expected to give null for this same
 * id, and an id 1000 past the saved one is expected to find nothing.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class BusinessEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public BusinessEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void GetEventById_ReadsTheEventOfItsOwnKind()
        {
            var transfers = _file.Application.CreateService<ITransferMoneyEventService>(_file.CompanyFile);
            var transfer = transfers.GetNewItem();
            transfer.EventId = "TR0100";
            transfer.DateOccurred = new DateTime(2026, 4, 2);
            transfer.FromAccountId = _file.Account("Transfer Cheque Account", AccountType.Asset, SubAccountType.Bank);
            transfer.ToAccountId = _file.Account("Transfer Savings Account", AccountType.Asset, SubAccountType.Bank);
            transfer.Amount = 80m;
            var saved = transfers.InsertItem(transfer);

            var service = _file.Application.CreateService<ISAPIBusinessEventService>(_file.CompanyFile);

            // IsAssignableFrom both checks the event's kind and returns it cast, so Amount can be
            // read straight from the result.
            var read = Assert.IsAssignableFrom<ITransferMoneyEvent>(service.GetEventById(saved.Id));
            Assert.Equal(80m, read.Amount);
            Assert.Null(service.GetTransferEventById(saved.Id));
            // An id 1000 higher than the saved one is expected to match no event in this file.
            Assert.Null(service.GetEventById(saved.Id + 1000));
        }
    }
}
