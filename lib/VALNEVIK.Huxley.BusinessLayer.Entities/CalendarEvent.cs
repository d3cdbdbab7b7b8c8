/*
 * Holds a described event on a calendar date and whether it is tied to a day of the month; Clone
 * returns a copy through CloneAs.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CalendarEvent : EntityBase, ISAPICalendarEvent
    {
        public DateTime CalendarDate { get; set; }

        public string Description { get; set; }

        public bool IsDayOfMonthSpecific { get; set; }

        public ISAPICalendarEvent Clone()
        {
            return CloneAs<ISAPICalendarEvent>();
        }
    }
}
