/*
 * Marks one calendar date as a working day or not; Clone returns a copy through the base CloneAs
 * as the service interface.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CalendarDay : EntityBase, ISAPICalendarDay
    {
        public DateTime CalendarDate { get; set; }

        public bool IsWorkingDay { get; set; }

        public ISAPICalendarDay Clone()
        {
            return CloneAs<ISAPICalendarDay>();
        }
    }
}
