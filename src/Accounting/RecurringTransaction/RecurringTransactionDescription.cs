/*
 * Holds the outcome of running one periodic schedule. It is built around the schedule and then
 * filled in stages through the Fill overloads: notification settings, the validation pair, and the
 * events created. Its setters are internal, except IsSuccessed, which is public.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    [Serializable]
    public class RecurringTransactionDescription : IRecurringTransactionDescription
    {
        public RecurringTransactionDescription(IPeriodicSchedule schedule)
        {
            this.Schedule = schedule;
        }

        /// <summary>
        /// Sets both notification fields together; NotifyUserId is stored even when notifyUser is
        /// false.
        /// </summary>
        public void Fill(bool notifyUser, int notifyUserId)
        {
            this.NotifyUser = notifyUser;
            this.NotifyUserId = notifyUserId;
        }

        public void Fill(KeyValuePair<bool, IEnumerable<IValidationResult>> validation)
        {
            this.Validation = validation;
        }

        /// <summary>
        /// Stores the sequence as given, without copying it.
        /// </summary>
        public void Fill(IEnumerable<IEventCreatedFromTemplate> events)
        {
            this.Events = events;
        }

        public IPeriodicSchedule Schedule { get; internal set; }

        public bool NotifyUser { get; internal set; }

        public int NotifyUserId { get; internal set; }

        public KeyValuePair<bool, IEnumerable<IValidationResult>> Validation { get; internal set; }

        public IEnumerable<IEventCreatedFromTemplate> Events { get; internal set; }

        /// <summary>
        /// No Fill overload sets this flag. It keeps its default of false until a caller assigns
        /// it.
        /// </summary>
        public bool IsSuccessed { get; set; }
    }
}
