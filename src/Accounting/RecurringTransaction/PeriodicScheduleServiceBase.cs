using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// Provides an implementation for an ISAPIPeriodicScheduleService.
    /// </summary>
    public abstract partial class PeriodicScheduleServiceBase : ScheduleServiceBase<IPeriodicSchedule, ISAPIPeriodicSchedule>
    {
        /// <summary>
        /// Zero or any negative batch size means no limit: every due schedule is processed.
        /// </summary>
        private const int ProcessAllDueTransactions = 0;

        /// <summary>
        /// BaseLine <see cref="ICreateFromTemplateAction"/> FetchFunc.
        /// </summary>
        protected Func<ISAPICompanyFile, IUnitOfWork, IEnumerable<int>, Dictionary<int, ICreateFromTemplateAction>> GetActionTable = (companyFile, ds, actionIds) => actionIds
            .ToDictionary(x => x, x => companyFile.Application.CreateService<ISAPICreateFromTemplateActionService>(companyFile).GetItemById(ds, x));

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicScheduleServiceBase"/> class.
        /// </summary>
        /// <param name="cf">The attached <see cref="ICompanyFile"/> to the service.</param>
        protected PeriodicScheduleServiceBase(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Perform type specific actions when the schedule is due.
        /// </summary>
        /// <param name="dueDate">The date the transaction action is due.</param>
        /// <param name="warningCallback">The callback to execute when the transaction has warnings.</param>
        /// <param name="userId">The user Id whose preferences the new events will be checked against</param>
        /// <returns>
        /// The events created from the due schedules for the user.
        /// </returns>
        public override IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId)
        {
            // The recorded and failed counts are thrown away here; only the events meant for this
            // user come back.
            return this.PerformDueScheduleActions(dueDate, out _, out _, userId);
        }

        /// <summary>
        /// Get the <see cref="IAction"/>s for a list of <see cref="IPeriodicSchedule"/>.
        /// </summary>
        /// <param name="periodicSchedules">List of <see cref="IPeriodicSchedule"/>.</param>
        /// <returns>A list of <see cref="IAction"/>s.</returns>
        protected IDictionary<int, ICreateFromTemplateAction> GetAllActions(IList<IPeriodicSchedule> periodicSchedules)
        {
            // The action service is created for each call, so it always reads through the attached
            // company file.
            var actionService = this.CompanyFile.Application.CreateService<ISAPICreateFromTemplateActionService>(this.CompanyFile);
            var actionIds = periodicSchedules.SelectMany(s => s.Actions);
            // All actions are loaded and then filtered in memory. An action id shared by two
            // schedules appears only once in the dictionary.
            return actionService.GetAllItems().Where(a => actionIds.Contains(a.Id)).ToDictionary(a => a.Id, a => a);
        }

        /// <summary>
        /// Performs the scheduled action on each due item in the list until it has been completely processed.
        /// Failed schedules are counted so that they can be tried again later.
        /// </summary>
        /// <param name="dueDate">The date the transaction action is due.</param>
        /// <param name="recordedCount">The count of scheduled items recorded.</param>
        /// <param name="failCount">Count of failed scheduled actions</param>
        /// <param name="userId">The user Id whose preferences the new events will be checked against</param>
        /// <param name="batchCount">Number of actions to process.</param>
        /// <param name="actionTypes"><see cref="int"/>Types parameter for filtering list of transactions to be processed.</param>
        /// <returns>
        /// The events created from the due schedules for the user.
        /// </returns>
        protected IList<IEventCreatedFromTemplate> PerformDueScheduleActions(
            DateTime dueDate, out int recordedCount, out int failCount, int userId, int batchCount = ProcessAllDueTransactions, IList<int> actionTypes = null)
        {
            // Authorization runs before any query or write. If it throws, no schedule is touched.
            Authorize();

            var schedules = new List<IEventCreatedFromTemplate>();
            recordedCount = 0;
            failCount = 0;

            var dueTransactions = this.GetDueTransactions(dueDate, actionTypes);

            // The due list is already materialised here, so taking the first batchCount items only
            // limits how many schedules run, not how many are read.
            if (batchCount > ProcessAllDueTransactions)
            {
                dueTransactions = dueTransactions.Take(batchCount).ToList();
            }

            foreach (var trans in dueTransactions)
            {
                // recordedCount goes in and comes back as a value, while failCount is updated by
                // ref. Both counters build up across the whole batch.
                recordedCount = PerformScheduleActionsTask(trans, recordedCount, schedules, dueDate, ref failCount, userId);
            }

            return schedules;
        }

        /// <summary>
        /// Gets the due <see cref="IPeriodicSchedule"/>s.
        /// </summary>
        /// <param name="ds">The datasession to execute the query with.</param>
        /// <param name="dueDate">The due date to filter on.</param>
        /// <returns>A collection of <see cref="IPeriodicSchedule"/>s.</returns>
        protected IEnumerable<IPeriodicSchedule> GetDueSchedules(IDataSession ds, DateTime dueDate)
        {
            // Passing null for action types leaves out the type criterion, so every due schedule
            // is returned.
            return this.GetDueSchedules(ds, dueDate, null);
        }

        /// <summary>
        /// Gets the dates for the number of recurring transactions to be schedule ahead of the
        /// latest date recurring transaction last execute present date.
        /// </summary>
        /// <param name="dueDate">The date the transaction action is due.</param>
        /// <param name="actionTypes">Optional list of action types to filter recurring transactions by</param>
        /// <returns>
        /// The <see cref="List{PeriodicTransaction}"/>s to be scheduled.
        /// </returns>
        protected IList<IPeriodicSchedule> GetDueTransactions(DateTime dueDate, IList<int> actionTypes)
        {
            // The session is closed before any schedule runs, so the returned schedules are
            // detached snapshots. Each run fetches its own copy again.
            using (var ds = this.CompanyFile.GetSummaryDataSession(false))
            {
                // Step 1: Build the list of all the schedules that are due
                var allDueSchedules = this.GetDueSchedules(ds, dueDate, actionTypes).ToList();

                // Step 2: Apply filtering criteria based on schedule properties
                var noRepeatSchedules = allDueSchedules.Where(x => x.Recurrence == RepetitionType.NoRepeat);
                // A repeat-count schedule with zero or fewer runs left is dropped, even when its
                // due date has passed.
                var hasRemainingTimmeSchedule =
                    allDueSchedules.Where(x => x.Recurrence == RepetitionType.RepeatXTimes && x.RemainingTimes > 0);
                // An until-date schedule with no end date is never run. The end date is compared
                // including the due date itself.
                var hasEndDateSchedules =
                    allDueSchedules.Where(x => x.Recurrence == RepetitionType.RepeatUntilDate && x.EndDate.HasValue && x.EndDate.Value >= dueDate);
                
                // A schedule's recurrence matches at most one filter, so the unions only merge the
                // three lists. Any other recurrence type is left out.
                return noRepeatSchedules.Union(hasRemainingTimmeSchedule).Union(hasEndDateSchedules).ToList();
            }            
        }

        /// <summary>
        /// Peforms a generic task for actions collected that should be displayed separately.
        /// </summary>
        /// <param name="schedule">The current schedule being evaluated</param>
        /// <param name="recordedCount">Recorded task counter</param>
        /// <param name="schedules">Collated schedules</param>
        /// <param name="dueDate">the due date to use in calculating the result</param>
        /// <param name="failCount">Counter for failed scheduled task (passed by ref)</param>
        /// <param name="userId">The user Id whose preferences the new events will be checked against</param>
        /// <returns>The recorded count.</returns>
        private int PerformScheduleActionsTask(
            IPeriodicSchedule schedule,
            int recordedCount,
            List<IEventCreatedFromTemplate> schedules,
            DateTime dueDate,
            ref int failCount,
            int userId)
        {
            // Each schedule runs in its own transaction, so one failure never rolls back schedules
            // that already committed.
            var results = RunScheduleActionsTask(
                schedule,
                recordedCount,
                schedules,
                dueDate,
                ref failCount);

            // Events from a rolled-back run are still in the list, but they are ignored here so
            // uncommitted results are never reported.
            if (results.committed)
            {
                //We want these events to be broadcasted to the user who created it.
                //As far as user notification log is concerned Schedule is still an event.
                foreach (var result in results.events)
                {
                    // Events for other users are still counted below but are not returned to this
                    // caller.
                    if (result.NotifyUser)
                    {
                        if (result.NotifyUserId.Equals(userId))
                        {
                            schedules.Add(result);
                        }
                    }

                    // Only events with this alert value add to the recorded count. This matches
                    // the alert that triggers rescheduling in RunEachSchedule.
                    if (result.Alert == AlertType.DisplayNotAuthorised)
                    {
                        recordedCount++;
                    }
                }
            }
            else
            {
                // A failed schedule keeps its old due date because the transaction never
                // completed, so the next run picks it up again.
                failCount += 1;
            }

            return recordedCount;
        }

        /// <summary>
        /// Workloads the specific to schedule task.
        /// </summary>
        /// <param name="schedule">The schedule being evaluated.</param>
        /// <param name="recordedCount">The recorded count.</param>
        /// <param name="schedules">The schedules.</param>
        /// <param name="dueDate">The due date.</param>
        /// <param name="failCount">Scheduled task fail counter</param>
        /// <returns>The evaulation task as a tuple</returns>
        private (IEnumerable<IEventCreatedFromTemplate> events, bool committed) RunScheduleActionsTask(
            IPeriodicSchedule schedule,
            int recordedCount,
            List<IEventCreatedFromTemplate> schedules,
            DateTime dueDate,
            ref int failCount)
        {
            // Events collected before an exception are still returned. The committed flag is the
            // only sign that they were rolled back.
            var allEvents = new List<IEventCreatedFromTemplate>();

            var result = true;

            // The transaction scope is opened before the data session, so the session's writes are
            // enlisted in it. Disposing the scope without Complete rolls them back.
            using (var ts = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
            using (var ds = this.CompanyFile.GetSummaryDataSession(false))
            {
                try
                {
                    // A missing action id makes the indexer throw KeyNotFoundException. The catch
                    // below turns that into a failed schedule.
                    var actionTable = this.GetActionTable(this.CompanyFile, ds, schedule.Actions);
                    allEvents.AddRange(this.RunEachSchedule(ds, schedule, dueDate, x => actionTable[x]));

                    // Changes are submitted before Complete. If submitting fails, the scope is
                    // never marked complete.
                    ds.SubmitChanges();
                    ts.Complete();
                }
                catch (Exception)
                {
                    // There is no error reporting through UI, so this must be handled silently until there is a UI solution
                    // we still need to track the failed scheduled transactions so that we can try them again tomorrow.
                    result = false;
                }
            }

            return (allEvents, result);
        }

        /// <summary>
        /// Performs the specific PerformAction logic for each schedule based on the Pattern Design Pattern
        /// </summary>
        /// <returns>A PerformActionPart function</returns>
        protected virtual Func<Func<IPeriodicSchedule>, DateTime, Func<IPeriodicSchedule, IEventCreatedFromTemplate>, IEnumerable<IEventCreatedFromTemplate>> PerformActionParttenFunc
            => (getItemByIdFunc, dueDate, performActionFunc) =>
            {
                var listOfEvents = new List<IEventCreatedFromTemplate>();
                // The item is fetched once. The loop depends on performActionFunc moving
                // item.NextDueDate forward, or it never ends.
                var item = getItemByIdFunc();

                // With a due date three periods behind, the action runs once for each missed
                // period until NextDueDate passes dueDate.
                while (item.NextDueDate <= dueDate)
                {
                    listOfEvents.Add(performActionFunc(item));
                }

                return listOfEvents;
            };

        /// <summary>
        /// Run each schedule.
        /// </summary>
        /// <param name="ds">The <see cref="IUnitOfWork"/>.</param>
        /// <param name="schedule">The schedule.</param>
        /// <param name="dueDate">The due date.</param>
        /// <param name="getActionFunc">The function to get the action.</param>
        /// <returns>
        /// A <see cref="IEnumerable{T}"/> of <see cref="IEventCreatedFromTemplate"/>s.
        /// </returns>
        protected IEnumerable<IEventCreatedFromTemplate> RunEachSchedule(IUnitOfWork ds, IPeriodicSchedule schedule, DateTime dueDate, Func<int, ICreateFromTemplateAction> getActionFunc)
        {
            // Keep track of the schedule.NextDueDate for this schedule.ID 
            // while we move the schedule.NextDueDate forward in PerformReschedule below
            // The action needs to be performed against the date given, not the yet unknown
            // state of the schedule.NextDueDate
            var scheduleDueDate = schedule.NextDueDate;

            // getItemByIdFunc - Always retrieves the IPeriodicSchedule from the datasource, because:
            // - The schedule parameter is specific to a Schedule type (TimeBilling/Reconcile bank rule/Recurring transaction),
            //   and the entity service interface for all schedules do not contain the DateTime dueDate parameter
            // - Due to that, it cannot perform the piece of code `while (item.NextDueDate <= dueDate)`
            Func<IPeriodicSchedule> getItemByIdFunc = () => this.GetItemById(ds, schedule.Id);

            // performActionFunc needs to return a IEventCreatedFromTemplate not null to trigger
            // the persistence of the updated information about the periodic schedule in the repository
            // (NextDueDate and RemainingTimes)
            Func<IPeriodicSchedule, IEventCreatedFromTemplate> performActionFunc = item =>
            {
                // scheduleDueDate is the occurrence being posted, not the schedule's current next
                // due date.
                var result = this.PerformActions(ds, item, scheduleDueDate, getActionFunc);
                // A null result adds no event and does not advance the schedule.
                if (result is not null)
                {
                    if (result.Alert == AlertType.DisplayNotAuthorised)
                    {
                        // Rescheduling happens only for this alert, so any other alert leaves
                        // NextDueDate where it was.
                        this.PerformReschedule(item, scheduleDueDate);
                    }

                    // The schedule's last posted value wins when it is present. Otherwise the
                    // event keeps its own value.
                    result.LastPosted = item.LastPosted ?? result.LastPosted;

                    // After rescheduling, this holds the next occurrence, so the next pass of the
                    // loop posts that date.
                    scheduleDueDate = item.NextDueDate;

                    return result;
                }

                return null;
            };

            // Derived services can override the pattern function to change how the due loop is
            // driven.
            return this.PerformActionParttenFunc(getItemByIdFunc, dueDate, performActionFunc);
        }

        /// <summary>
        /// Creates a service query with the default criterias set.
        /// </summary>
        /// <param name="dueDate">The due date to evaluate schedules.</param>
        /// <param name="actionTypes">Optional action types for query.</param>
        /// <returns>A <see cref="ScheduleQuery"/> preped with critiera.</returns>
        private ScheduleQuery PrepareDueSchedulesQuery(DateTime dueDate, IList<int> actionTypes)
        {
            // Create the query criteria to fetch all schedules that are due.
            // 1. Schedules that are not not due yet will live in the system
            // 2. Schedules with Frequency as OneTime are self-suspended so does not need to be factored here
            var dueSchedulesQuery = new ScheduleQuery();
            // Only schedules due on or before the given date are matched, per the criterion's
            // name.
            dueSchedulesQuery.Add(new ScheduleDueCriterion(dueDate));
            // One-time schedules are left out of the query. The NoRepeat filter in
            // GetDueTransactions only applies to what this query returns.
            dueSchedulesQuery.Add(new ScheduleFrequencyNotCriterion((short)ScheduleFrequency.OneTime));

            // Add criteria to restrict list to fetch certain transaction types
            if (actionTypes is not null && actionTypes.Count > 0)
            {
                // An empty action type list is treated like null, so no type restriction is added.
                dueSchedulesQuery.Add(new ScheduleActionTypeCriterion(actionTypes));
            }

            return dueSchedulesQuery;
        }
    }
}
