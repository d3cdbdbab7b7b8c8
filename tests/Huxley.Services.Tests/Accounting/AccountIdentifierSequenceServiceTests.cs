/*
 * Checks the number sequence kept for a single account, the one with identifier 1-1120. The test
 * first looks up that account's id in a separate unit of work. It then peeks at the sequence,
 * increments it and sets it, all in one unit of work, and submits the changes. Finally it peeks
 * again in a fresh unit of work. This shows that peeking never uses a number up, that increments
 * return the new number, and that a set value persists into later units of work.
 */
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class AccountIdentifierSequenceServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public AccountIdentifierSequenceServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void IncrementAndReturnFormattedValue_StartsTheAccountsNumbersAtOne()
        {
            var service = _file.Application.CreateService<ISAPIAccountIdentifierSequenceService>(_file.CompanyFile);
            // The numbers of a bank account (the chart's PayPal account), the one kind of account that has them.
            int bank;
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                bank = ((ISAPIAccountService)_file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.IAccountService>(_file.CompanyFile)).GetAccountByIdentifier(ds, "1-1120").Id;
            }

            // All three calls share this unit of work, and the second block reads what this one
            // submits.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // Trace: no number has been issued yet, so the next value is 1. Reading it does
                // not consume it, which is why the first increment also returns 1 and the second
                // returns 2.
                Assert.Equal("1", service.GetNextFormattedValue(uow, bank));
                Assert.Equal("1", service.IncrementAndReturnFormattedValue(uow, bank));
                Assert.Equal("2", service.IncrementAndReturnFormattedValue(uow, bank));
                // Setting returns the value it set, formatted as a string, so the number after it
                // should be 101.
                Assert.Equal("100", service.SetSequenceValue(uow, bank, 100));
                uow.SubmitChanges();
            }

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.Equal("101", service.GetNextFormattedValue(uow, bank));
            }
        }
    }
}
