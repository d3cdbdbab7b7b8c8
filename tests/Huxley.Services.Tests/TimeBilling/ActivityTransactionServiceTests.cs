/*
 * Checks that pushing an activity transaction into history updates the time-billing registers of
 * its activity. Each test inserts a fresh activity under its own identifier and inserts a
 * transaction with one line for it. It then calls UpdateHistory inside a unit of work and submits
 * that unit. Both tests share one company file through the class fixture, so each uses a different
 * activity identifier.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.TimeBilling
{
    public class ActivityTransactionServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ActivityTransactionServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void ATransactionsHistory_AddsItsLinesToTheActivityOfItsMonth()
        {
            var activities = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = activities.GetNewItem();
            activity.Identifier = "HIST01";
            var activityId = activities.InsertItem(activity).Id;
            var service = _file.Application.CreateService<IActivityTransactionService>(_file.CompanyFile);
            var transaction = service.GetNewItem();
            transaction.ActivityTransactionDate = new DateTime(2026, 9, 15);
            // GetNewLine is reached only through the ISAPI interface, hence the cast. The asserts
            // below read the second argument as units and the third as sales.
            transaction.Lines.Add(((ISAPIActivityTransactionService)service).GetNewLine(activityId, 3m, 450m, 120m));
            // The returned copy replaces the local one, so the later history call works on the
            // saved transaction.
            transaction = service.InsertItem(transaction);
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIActivityTransactionService)service).UpdateHistory(uow, transaction, 0, false);
                uow.SubmitChanges();
            }

            Assert.True(service.IsActivityReferenced(activityId));
            // Single throws unless the activity has exactly one set of registers.
            var history = _file.Application.CreateService<ITimeBillingTaskRegistersService>(_file.CompanyFile).GetRegistersByTimeBillingTask(activityId).Single();
            // Sales are summed over all registers, and only the line's month carries the 450.
            // Units are checked on the one register with non-zero units, which should hold 3.
            Assert.Equal(450m, history.Registers.Sum(r => r.Sales));
            Assert.Equal(3m, history.Registers.Single(r => r.Units != 0).Units);
        }

        [Fact]
        public void UpdatingATransaction_PutsOnlyTheChangeIntoItsActivitysHistory()
        {
            var activities = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = activities.GetNewItem();
            activity.Identifier = "HIST02";
            var activityId = activities.InsertItem(activity).Id;
            // The cast is done once, so GetNewLine, UpdateHistory and the unit-of-work overloads
            // are all reachable from one variable.
            var service = (ISAPIActivityTransactionService)_file.Application.CreateService<IActivityTransactionService>(_file.CompanyFile);
            var transaction = service.GetNewItem();
            transaction.ActivityTransactionDate = new DateTime(2026, 10, 15);
            transaction.Lines.Add(service.GetNewLine(activityId, 2m, 200m, 50m));
            transaction = service.InsertItem(transaction);
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                service.UpdateHistory(uow, transaction, 0, false);
                uow.SubmitChanges();
            }

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // The transaction is reloaded in the same unit of work that UpdateItem and
                // SubmitChanges then use.
                var stored = service.GetItemById(uow, transaction.Id);
                stored.Lines.Single().SalesAmount = 300m;
                service.UpdateItem(uow, stored);
                uow.SubmitChanges();
            }

            var history = _file.Application.CreateService<ITimeBillingTaskRegistersService>(_file.CompanyFile).GetRegistersByTimeBillingTask(activityId).Single();
            // If the update had added the new line's whole amount, the total would be 200 + 300 =
            // 500. Expecting 300 shows that only the 100 difference reached the history.
            Assert.Equal(300m, history.Registers.Sum(r => r.Sales));
        }
    }
}
