/*
 * Tests the New Zealand pay service on an NZ company file fixture. The service must record a pay
 * sent in from the NZ payroll, together with its bank allocation, and post its journal to the
 * accounts. Deleting a pay id that does not exist must be refused with a validation error. Pays
 * are built directly as entities, not through the service's new-item method.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollNZ;
using VALNEVIK.Huxley.Services.PayrollNZ;
using Xunit;

namespace Huxley.Services.Tests.PayrollNZ
{
    public class NZEmployeePaymentEventServiceTests : IClassFixture<TestNZCompanyFile>
    {
        private readonly TestNZCompanyFile _file;

        public NZEmployeePaymentEventServiceTests(TestNZCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Builds a cash pay with two lines: the gross wages as a debit to an expense account, and
        /// the net pay as a credit to the bank account. The whole paid amount goes to a single bank
        /// allocation.
        /// </summary>
        private NZEmployeePaymentEvent NewPay(int externalId, decimal wages, decimal paid)
        {
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var bank = accounts.GetAccountByIdentifier("1-1120");
            // The first expense account that is not a header is the one that can take postings.
            var wagesAccount = accounts.GetAllItems().First(a => a.AccountType == AccountType.Expense && !a.IsHeader);
            return new NZEmployeePaymentEvent
            {
                ExternalId = externalId,
                AccountId = bank.Id,
                CardFirstName = "Aroha",
                CardLastName = "Ngata",
                CachedAmount = paid,
                DateOccurred = new DateTime(2026, 11, 20),
                Description = "Fortnightly pay",
                Memo = "Pay Aroha Ngata",
                EmployeePaymentMethod = PaymentMethodEmployee.Cash,
                NumberOfPayPeriods = 1,
                PayPeriodStart = new DateTime(2026, 11, 7),
                PayPeriodEnd = new DateTime(2026, 11, 20),
                NZEmployeePaymentEventLines = new[]
                {
                    new NZEmployeePaymentEventLine { AccountId = wagesAccount.Id, Amount = wages, Description = "Wages", IsCredit = false },
                    new NZEmployeePaymentEventLine { AccountId = bank.Id, Amount = paid, Description = "Net pay", IsCredit = true }
                },
                EmployeeAllocations = new[]
                {
                    new NZEmployeeAllocation { AccountName = "A NGATA", AccountNumber = "12-3140-0171323-50", BankReference = "PAY", AllocationIndex = 1, AllocationType = AllocationType.Amount, AllocationAmount = paid }
                }
            };
        }

        [Fact]
        public void APayFromTheNZPayroll_IsRecordedWithItsJournalPosted()
        {
            var service = _file.Application.CreateService<INZEmployeePaymentEventService>(_file.CompanyFile);

            // For each pay it inserts, the service returns a pair of the caller's external id (41
            // here) and the saved event.
            var saved = service.InsertNZEmployeePaymentEvents(new[] { NewPay(41, 1850m, 1850m) }).Single();

            Assert.Equal(41, saved.Item1);
            var read = service.GetItemById(saved.Item2.Id);
            Assert.Equal("Aroha", read.CardFirstName);
            Assert.Equal(1850m, read.Amount.Value);
            Assert.Equal(1850m, read.EmployeePaymentEventAllocations.Values.Single().AllocationAmount);
            // The journal service is cast to its internal interface to reach
            // GetTransactionsByEvent, which runs in a unit of work the caller supplies.
            var journals = (VALNEVIK.Huxley.Services.API.Journal.ISAPIJournalService)_file.Application.CreateService<VALNEVIK.Huxley.API.Services.Accounting.IJournalService>(_file.CompanyFile);
            using (var uow = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                var journal = journals.GetTransactionsByEvent(uow, read.Id).Single();
                Assert.True(journal.IsPostedToAccounts);
                // With wages and net pay both 1850, the posted journal has two lines of 1850 each:
                // the debit and the matching credit.
                Assert.Equal(new[] { 1850m, 1850m }, journal.JournalLines.Select(l => l.Amount.Value));
            }
        }

        [Fact]
        public void DeletingAPayThatIsNotThere_IsRefused()
        {
            var service = _file.Application.CreateService<INZEmployeePaymentEventService>(_file.CompanyFile);

            // Id 987654 has no pay behind it, so the delete throws. It carries one validation
            // result with code R302212.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.DeleteItems(new[] { 987654 }));
            Assert.Equal(VALNEVIK.Huxley.ValidationFramework.ValidationCodes.R302212, refused.ValidationResults.Single().Code);
        }
    }
}
