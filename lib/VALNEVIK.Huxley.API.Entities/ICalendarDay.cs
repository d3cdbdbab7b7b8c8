/*
 * Marks one calendar date as a working day or not.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICalendarDay : IAggregateRoot
    {
        int Id { get; }

        DateTime CalendarDate { get; set; }

        bool IsWorkingDay { get; set; }
    }
}
