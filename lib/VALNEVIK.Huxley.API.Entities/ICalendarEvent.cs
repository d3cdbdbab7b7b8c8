/*
 * A described entry on a calendar date, flagged by IsDayOfMonthSpecific.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICalendarEvent : IAggregateRoot
    {
        int Id { get; }

        DateTime CalendarDate { get; set; }

        string Description { get; set; }

        bool IsDayOfMonthSpecific { get; set; }
    }
}
