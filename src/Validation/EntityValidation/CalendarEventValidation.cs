/*
 * Keeps at most one calendar event per month. The event's date is reduced to the first day of its
 * month, and the service is asked for the events in that month. A new event fails if any already
 * exist; an existing event fails if the month holds any event with a different Id.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Validation.AspectAttributes;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CalendarEventValidation
    {
        [ApplyToEntity(typeof(VALNEVIK.Huxley.BusinessLayer.Entities.CalendarEvent))]  
        public static bool ValidateMonthDoesntAlreadyExist(object entity, BusinessRuleArgs args)
        {
            var calendarEvent = entity as ICalendarEvent;

            if (calendarEvent != null)
            {
                ICompanyFile companyFile = args.CompanyFile;

                ISAPICalendarEventService calendarEventService = (ISAPICalendarEventService)companyFile.Application.CreateService<ICalendarEventService>(companyFile);

                // Dates are normalised to the month, so any two dates in the same month collide;
                // for example, dates on the 3rd and the 28th of one month map to the same
                // firstDayOfMonth.
                DateTime firstDayOfMonth = DateUtility.GetFirstDayOfThisMonth(calendarEvent.CalendarDate);
                var calendarEventResult = calendarEventService.GetCalendarEventsByMonth(firstDayOfMonth, args.DataSession);

                // A null or empty result means the month is free, so the event passes.
                if (calendarEventResult != null && calendarEventResult.Count() > 0)
                {
                    // A new event cannot share its month with any stored event, including one it
                    // might replace.
                    if (calendarEvent.IsNew)
                    {
                        args.Result.Code = ValidationCodes.Error_6031_CalendarMonthAlreadyExists;                        
                        return false;
                    }
                    else if ((calendarEventResult.Count() > 0) && (calendarEventResult.Any(s => !(s.Id == calendarEvent.Id))))
                    {
                        // For an edited event with Id 7, a month holding only event 7 passes,
                        // while a month holding events 7 and 9 fails with 6031.
                        args.Result.Code = ValidationCodes.Error_6031_CalendarMonthAlreadyExists;                        
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
