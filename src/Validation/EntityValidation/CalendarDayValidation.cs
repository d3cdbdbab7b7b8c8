/*
 * Stops a second calendar day from being created for a date that already has one. It looks the
 * date up through an ICalendarDayService created from the company file, and fails with 6013 when a
 * day is found.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.AspectAttributes;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CalendarDayValidation
    {
        [ApplyToEntity(typeof(VALNEVIK.Huxley.BusinessLayer.Entities.CalendarDay))]
        public static bool ValidateCalendarDayDate(object entity, BusinessRuleArgs args)
        {
            // Entities that are not an ICalendarDay fall through to return true.
            var calendarDay = entity as ICalendarDay;

            if (calendarDay != null)
            {
                // Only new days are checked, so editing a stored day never triggers the
                // duplicate-date lookup.
                if (calendarDay.IsNew)
                {
                    ICompanyFile companyFile = args.CompanyFile;

                    ICalendarDayService calendarDayService = companyFile.Application.CreateService<ICalendarDayService>(companyFile);

                    if (calendarDayService.GetCalendarDayByDate(calendarDay.CalendarDate) != null)
                    {
                        args.Result.Code = ValidationCodes.Error_6013_CalendarDateAlreadyExists;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
