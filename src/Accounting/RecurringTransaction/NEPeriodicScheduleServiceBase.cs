/*
 * Processes due recurring-transaction schedules in batches, each batch inside one transaction
 * scope and data session. RunAllScheduleActionsTask builds a TaskQueue of descriptions and calls
 * RunScheduleActionsTask repeatedly. Each call pulls schedules until the events created reach the
 * batch width. A committed batch is dropped from the queue, and a failed batch is rerun one
 * schedule per transaction. Each schedule is validated, run only if valid, and its description is
 * filled with notification settings, validation and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.DAO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Integration;
using VALNEVIK.Huxley.Services.Integration.Resources.Exceptions;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    public abstract class NEPeriodicScheduleServiceBase : PeriodicScheduleServiceBase
    {

        private const int DEFINE_EVENT_MAX_COUNT = 100;
        /// <summary>
        /// Binds a schedule and a validation function into a function of the data session alone, so
        /// RunScheduleActionsTask can validate with the session it opened.
        /// </summary>
        private Func<IPeriodicSchedule,Func<IUnitOfWork, IPeriodicSchedule, (bool, IEnumerable<IValidationResult>)>,Func<IUnitOfWork,(bool,IEnumerable<IValidationResult>)>> 
            validateJobQueueFunc = (schedule,validateFunc) => ds => validateFunc(ds,schedule);
        /// <summary>
        /// Used when the first action in the table is missing or has no NotifyUserId.
        /// </summary>
        private const int DEFAULT_NOTIFY_USER_ID = 2;
        protected NEPeriodicScheduleServiceBase(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Receives the text of any exception that makes a batch fail.
        /// </summary>
        public event Action<string> OnMsgSend;

        private const int MAX_TIME_OUT_MINUTES = 2;


        /// <summary>
        /// The queue removes entries as they are processed, but the returned list keeps them all,
        /// so callers read results from the filled descriptions. Cancellation is checked only
        /// between batches and between single reruns.
        /// </summary>
        protected IEnumerable<IRecurringTransactionDescription> RunAllScheduleActionsTask(DateTime dueDate, IList<int> actionTypes, int? batchWidth, CancellationToken? token = null)
        {
            var flag = true;
            Authorize();

            var scheduleList = GetDueTransactions(dueDate, actionTypes);
            var actions = GetAllActions(scheduleList);
            var jobList = scheduleList.Select(x => new RecurringTransactionDescription(x)).ToList();

            var descriptionQueue = new TaskQueue<RecurringTransactionDescription>(jobList);

            //validation function
            Func<IUnitOfWork, IPeriodicSchedule, (bool, IEnumerable<IValidationResult>)> validateFunc = (ds, schedule) =>
            {
                var validationResult = ValidateSchedule(ds, schedule, dueDate, actions);
                // A schedule passes if ValidateActions returned true or, failing that, if none of
                // its results has error severity, so warnings alone do not block it.
                return (validationResult.Item1 || !validationResult.Item2.Any(x => x.Severity == Severity.Error),
                    validationResult.Item2);
            };

            while (descriptionQueue.Any && (token == null || !token.Value.IsCancellationRequested))//while any job exist
            {
                try
                {
                    var result = RunScheduleActionsTask(dueDate, eventCount =>
                    {
                        // Batch width counts created events, not schedules: with the default 100,
                        // a schedule is still taken at 90 events even if it adds 50 more.
                        if (eventCount < batchWidth.GetValueOrDefault(DEFINE_EVENT_MAX_COUNT)) return descriptionQueue.PeekNext();
                        else return null;
                    }, validateFunc);

                    if(flag && result)
                    {
                        // The batch committed, so all schedules peeked for it leave the queue.
                        descriptionQueue.DropToPeekedPosition();
                    }
                    else
                    {
                        // The batch was not committed, so each peeked schedule is rerun alone; it
                        // is dequeued before it runs, so one that fails again is dropped without
                        // being marked successful.
                        while (descriptionQueue.RangeAny && (token == null || !token.Value.IsCancellationRequested))
                        {
                            bool inverter = false;
                            RunScheduleActionsTask(dueDate, a => {
                                // The flag flips on every call, so the first squeeze yields one
                                // dequeued schedule and the second yields null, ending that run
                                // after exactly one schedule.
                                if (inverter = !inverter) return descriptionQueue.DenqueueUntilPeekedPosition();
                                else return null;
                            }, validateFunc);
                        }

                    }
                    
                }
                catch (Exception)
                {

                }
            }

            

            return jobList;
        }

        private (bool, IEnumerable<IValidationResult>) ValidateSchedule(IUnitOfWork ds,
            IPeriodicSchedule schedule,DateTime dueDate, IDictionary<int, ICreateFromTemplateAction> actions)
        {
           var result = ValidateActions(ds, schedule, dueDate, actions, out var validationResult);
            return (result,validationResult);
        }

        /// <summary>
        /// squeeze gets the number of events created so far in this call and returns null to stop.
        /// An exception skips SubmitChanges and Complete, goes to OnMsgSend, and returns false with
        /// no job marked successful.
        /// </summary>
        private bool RunScheduleActionsTask(DateTime dueDate, Func<int, RecurringTransactionDescription> squeeze,
            Func<IUnitOfWork, IPeriodicSchedule, (bool, IEnumerable<IValidationResult>)> validateFunc)
        {
            var cacheJobs = new List<IRecurringTransactionDescription>();
            var result = false;
            try
            {
                using (var scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
                using (var ds = CompanyFile.GetSummaryDataSession(false))
                {

                    do
                    {
                        int fetchCount = cacheJobs.Sum(x => x.Events.Count());

                        var job = squeeze(fetchCount);
                        var schedule = job?.Schedule;

                        if (schedule == null)
                        {
                            break;
                        }
                        else
                        {
                            cacheJobs.Add(job);
                        }


                        var actionTable = GetActionTable(CompanyFile, ds, schedule.Actions);
                        // Notification settings come from the first action in the table,
                        // defaulting to notify and DEFAULT_NOTIFY_USER_ID.
                        job.Fill(actionTable.Values.FirstOrDefault()?.NotifyUser ?? true,
                            actionTable.Values.FirstOrDefault()?.NotifyUserId ?? DEFAULT_NOTIFY_USER_ID);
                        var result1 = validateJobQueueFunc(schedule, validateFunc)(ds);
                        job.Fill(new KeyValuePair<bool, IEnumerable<IValidationResult>>(result1.Item1 ,result1.Item2));
                        // Invalid schedules keep their validation results but create no events.
                        var events =result1.Item1 ? RunEachSchedule(ds, schedule, dueDate, (int x) => actionTable[x]) : Enumerable.Empty<IEventCreatedFromTemplate>();
                        job.Fill(events);

                    } while (true);

                    ds?.SubmitChanges();
                    scope?.Complete();
                    // Success is marked only after the commit, and only for jobs that passed
                    // validation.
                    cacheJobs.Where(x => x.Validation.Key).ForEach(x => x.IsSuccessed = true);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                OnMsgSend?.Invoke(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Repeats the action while the schedule's next due date is on or before dueDate, relying
        /// on performActionFunc to move NextDueDate forward; a null schedule gives an empty list.
        /// </summary>
        protected override Func<Func<IPeriodicSchedule>, DateTime, Func<IPeriodicSchedule, IEventCreatedFromTemplate>, IEnumerable<IEventCreatedFromTemplate>> PerformActionParttenFunc => (getItemByIdFunc, dueDate, performActionFunc) =>
        {
            var result = new List<IEventCreatedFromTemplate>();
            var schedule = getItemByIdFunc();
            if (schedule != null)
            {
                while (schedule.NextDueDate <= dueDate)
                {
                    result.Add(performActionFunc(schedule));
                }
            }

            return result;
        };
    }
}
