/*
 * Tests the periodic schedule services on a shared company file. The due-count must include only
 * schedules that are due and still have repeats or time left, and must leave out prompt-only
 * schedules. Rescheduling must keep a month-end schedule at month end and count down its repeats.
 * The newer schedule engine must catch up every missed transfer. A sub-periodic schedule's
 * sub-period date must be set on its own and cleared by a full reschedule. The schedules are
 * inserted straight into the data context, with prompt or transfer actions attached where a test
 * needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using Huxley.Services.API.PeriodicScheduleServices;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests
{
    public class ScheduleServiceTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// A fixed date, so the due-count tests do not depend on the day they run.
        /// </summary>
        private static readonly DateTime Today = new DateTime(2026, 3, 10);

        private readonly TestCompanyFile _file;

        public ScheduleServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// The start date is set to the next due date. Remaining times and end date are left null
        /// unless given, and no actions are attached.
        /// </summary>
        private static PeriodicSchedule Schedule(string name, DateTime nextDue, RepetitionType recurrence, int? remaining = null, DateTime? endDate = null, ScheduleFrequency frequency = ScheduleFrequency.Monthly)
        {
            return new PeriodicSchedule
            {
                Name = name, Frequency = frequency, Recurrence = recurrence, StartDate = nextDue, NextDueDate = nextDue,
                RemainingTimes = remaining, EndDate = endDate
            };
        }

        [Fact]
        public void GetDueRecurringTransactionsCount_CountsOnlySchedulesDueWithRepeatsOrTimeLeft()
        {
            // Of the five schedules, only "due, two left" is counted: one has no repeats left, one
            // ended before Today, one is due tomorrow, and the one-time schedule is left out.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<PeriodicSchedule>().InsertAllOnSubmit(new[]
                {
                    Schedule("due, two left", Today.AddDays(-3), RepetitionType.RepeatXTimes, remaining: 2),
                    Schedule("due, none left", Today.AddDays(-3), RepetitionType.RepeatXTimes, remaining: 0),
                    Schedule("due, ended", Today.AddDays(-3), RepetitionType.RepeatUntilDate, endDate: Today.AddDays(-1)),
                    Schedule("not due yet", Today.AddDays(1), RepetitionType.RepeatXTimes, remaining: 2),
                    Schedule("one time", Today, RepetitionType.NoRepeat, frequency: ScheduleFrequency.OneTime),
                });
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile);

            Assert.Equal(1, service.GetDueRecurringTransactionsCount(Today, 1, null));
        }
    
        [Fact]
        public void Reschedule_KeepsAMonthEndScheduleAtMonthEndAndCountsDownItsRepeats()
        {
            int id;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new PromptUserToCreateSaleOrderFromTemplateAction();
                uow.GetTable<PromptUserToCreateSaleOrderFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                // Started on 31 January, now due 28 February, with three repeats left.
                var schedule = Schedule("Rent", new DateTime(2026, 2, 28), RepetitionType.RepeatXTimes, remaining: 3);
                schedule.StartDate = new DateTime(2026, 1, 31);
                schedule.Actions.Add(action.Id);
                uow.GetTable<PeriodicSchedule>().InsertOnSubmit(schedule);
                uow.SubmitChanges();
                id = schedule.Id;
            }
            var service = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile);

            service.Reschedule(service.GetItemById(id));

            var read = service.GetItemById(id);
            // The next due date becomes 31 March, the month end, and one of the three repeats is
            // used up, leaving 2.
            Assert.Equal(new DateTime(2026, 3, 31), read.NextDueDate);
            Assert.Equal(2, read.RemainingTimes);
        }
    
        [Fact]
        public void GetDueRecurringTransactionsCount_LeavesOutSchedulesThatOnlyPrompt()
        {
            // The count is taken first because the fixture file is shared, so schedules from other
            // tests may already be counted. The test compares against this baseline.
            var before = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile).GetDueRecurringTransactionsCount(Today, 1, null);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new PromptUserToCreateSaleQuoteFromTemplateAction();
                uow.GetTable<PromptUserToCreateSaleQuoteFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                var schedule = Schedule("prompt", Today.AddDays(-1), RepetitionType.RepeatXTimes, remaining: 2);
                schedule.Actions.Add(action.Id);
                uow.GetTable<PeriodicSchedule>().InsertOnSubmit(schedule);
                uow.SubmitChanges();
            }

            var service = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile);

            // An overdue schedule with repeats left, but holding only a prompt-to-create-quote
            // action, leaves the count unchanged.
            Assert.Equal(before, service.GetDueRecurringTransactionsCount(Today, 1, null));
        }

        [Fact]
        public void NewEngineRun_MakesEachMissedTransferOfAMonthlySchedule_AndCountsDownItsRepeats()
        {
            // Two bank accounts (assets of the bank kind, postable), as a transfer's rules ask.
            var from = _file.Account("Sweep Cheque Account", AccountType.Asset, SubAccountType.Bank);
            var to = _file.Account("Sweep Savings Account", AccountType.Asset, SubAccountType.Bank);
            // A monthly schedule due today, repeating five times.
            var schedule = Schedule("sweep", DateTime.Today, RepetitionType.RepeatXTimes, remaining: 5);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var template = new TransferMoneyTemplate { Name = "Sweep", FromAccountId = from, ToAccountId = to, Amount = 20m };
                uow.GetTable<TransferMoneyTemplate>().InsertOnSubmit(template);
                uow.SubmitChanges();
                var action = new CreateTransferMoneyEventFromTemplateAction { TemplateId = template.Id };
                uow.GetTable<CreateTransferMoneyEventFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                schedule.Actions = new List<int> { action.Id };
            }
            // The schedule is saved through the service, not the data context, and the returned
            // item is cast back to get its Id.
            schedule = (PeriodicSchedule)_file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile).InsertItem(schedule);

            // The run covers up to two months ahead and is limited to create-transfer actions. It
            // yields a single result for this schedule.
            var run = _file.Application.CreateService<INEPeriodicScheduleService>(_file.CompanyFile)
                .PerformScheduleActions(DateTime.Today.AddMonths(2), new List<int> { (int)ActionTemplateType.CreateTransferMoneyEvent }).Single();

            Assert.True(run.IsSuccessed);
            // Three transfers are made: one due today, one a month on, and one two months on.
            Assert.Equal(3, run.Events.Count());
            var after = _file.Application.CreateService<IPeriodicScheduleService>(_file.CompanyFile).GetItemById(schedule.Id);
            Assert.Equal(2, after.RemainingTimes);
            // Five repeats less three gives 2 left, and the next due date moves on to the third
            // month.
            Assert.Equal(DateTime.Today.AddMonths(3), after.NextDueDate);
        }
            /// <summary>
            /// Tests that a reschedule given a date sets only the sub-period's next due date, while
            /// a reschedule without a date clears the sub-period and moves the main period on.
            /// </summary>
            [Fact]
        public void SubPeriodicSchedule_ASubPeriodIsSetAlone_AndARescheduleClearsItAndMovesThePeriodOn()
        {
            var schedule = new SubPeriodicSchedule
            {
                Name = "sub", Frequency = ScheduleFrequency.Monthly, Recurrence = RepetitionType.RepeatXTimes, RemainingTimes = 4,
                StartDate = new DateTime(2026, 4, 1), NextDueDate = new DateTime(2026, 4, 1)
            };
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var action = new PromptUserToCreateMoneyTransferEventFromTemplateAction();
                uow.GetTable<PromptUserToCreateMoneyTransferEventFromTemplateAction>().InsertOnSubmit(action);
                uow.SubmitChanges();
                schedule.Actions.Add(action.Id);
                uow.GetTable<SubPeriodicSchedule>().InsertOnSubmit(schedule);
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<ISubPeriodicScheduleService>(_file.CompanyFile);

            // Rescheduling to 8 April sets the sub-period date, and the main due date stays at 1
            // April.
            service.Reschedule(service.GetItemById(schedule.Id), new DateTime(2026, 4, 8));
            Assert.Equal(new DateTime(2026, 4, 8), service.GetItemById(schedule.Id).SubPeriodNextDue);
            Assert.Equal(new DateTime(2026, 4, 1), service.GetItemById(schedule.Id).NextDueDate);

            // Without a date, the sub-period date is cleared, the main due date moves a month to 1
            // May, and the repeats drop from 4 to 3.
            service.Reschedule(service.GetItemById(schedule.Id));
            var after = service.GetItemById(schedule.Id);
            Assert.Null(after.SubPeriodNextDue);
            Assert.Equal(new DateTime(2026, 5, 1), after.NextDueDate);
            Assert.Equal(3, after.RemainingTimes);
        }
    }
}
