/*
 * Runs due sub-periodic schedules and lets callers reset their timing. PerformScheduleActions
 * authorizes, then does all its work inside a transaction scope. The inner task loads the
 * schedules due by dueDate, performs each one's actions as of today, reschedules those with a
 * periodic alert, copies LastPosted into the result and submits all changes at once. The
 * PerformReschedule override clears the sub-period next-due date after the base reset. One
 * Reschedule overload resets the schedule fully; the other sets the next sub-period date and
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [RegisterProfiledType(typeof(ISubPeriodicScheduleService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntSubPeriodicScheduleService))]
    public class SubPeriodicScheduleService : ScheduleServiceBase<ISubPeriodicSchedule, ISAPISubPeriodicSchedule>,
        ISAPISubPeriodicScheduleService
    {
        #region constructor

        public SubPeriodicScheduleService(ICompanyFile cf) : base(cf) { }

        #endregion

        #region implementation ISAPIScheduleServiceBase

        public override IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId)
        {
            Authorize();

            var schedules = new List<IEventCreatedFromTemplate>();
            // tx.Complete is reached only if PerformScheduleActionsTask returns without throwing.
            using (var tx = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                PerformScheduleActionsTask(schedules, dueDate, userId);
                tx.Complete();
            }
            return schedules;
        }

        private void PerformScheduleActionsTask(List<IEventCreatedFromTemplate> schedules, DateTime dueDate, int userId)
        {
            using (var uow = CompanyFile.GetSummaryDataSession(false))
            {
                // Here selection uses dueDate and actions use today, the reverse of the
                // single-event service.
                foreach (var schedule in CompanyFile.Application.CreateService<ISAPISubPeriodicScheduleService>(CompanyFile).GetDueSchedules(uow, dueDate, userId))
                {
                    var eventTemplate = PerformActions(uow, schedule, DateUtility.TodayForServices());

                    // Schedules whose PerformActions result is null are neither rescheduled nor
                    // reported.
                    if (eventTemplate != null)
                    {
                        if (eventTemplate.Alert == AlertType.Periodic)
                        {
                            // Only periodic alerts move the schedule on; this calls the overload
                            // taking dueDate, not the override below.
                            PerformReschedule(schedule, dueDate);
                        }

                        //if LastPosted was updated in underlying service, capture change and add to the templates for callback
                        if (schedule.LastPosted.HasValue)
                        {
                            eventTemplate.LastPosted = schedule.LastPosted.Value;
                        }

                        schedules.Add(eventTemplate);
                    }
                }

                // A single submit after the loop saves the changes made to all processed schedules
                // together.
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Extends the base reset by clearing SubPeriodNextDue when the schedule is sub-periodic;
        /// other schedules get only the base behaviour.
        /// </summary>
        protected override void PerformReschedule(ISchedule schedule)
        {
            base.PerformReschedule(schedule);
            if (schedule is ISubPeriodicSchedule)
            {
                (schedule as ISubPeriodicSchedule).SubPeriodNextDue = null;
            }
        }

        /// <summary>
        /// Full reset: clears the sub-period date, resets the periods through PerformReschedule
        /// (whose override clears it again) and saves through UpdateItem.
        /// </summary>
        public void Reschedule(ISubPeriodicSchedule schedule)
        {
            Authorize();

            //reset the sub-period
            schedule.SubPeriodNextDue = null;

            //reset the periods
            PerformReschedule(schedule);

            UpdateItem(schedule);
        }

        /// <summary>
        /// Sets only the next sub-period date to nextDueDate and saves; the period dates are left
        /// unchanged.
        /// </summary>
        public void Reschedule(ISubPeriodicSchedule schedule, DateTime nextDueDate)
        {
            Authorize();

            //reset the sub-period
            schedule.SubPeriodNextDue = nextDueDate;

            UpdateItem(schedule);
        }
        #endregion
    }
}
