/*
 * Serves calendar events for a company file in two ways: it reads stored events by month or by
 * date through the calendar repository, and it generates a year's public-holiday events from an
 * XML calendar embedded in the assembly. Generation loads that document and picks the calendar
 * whose country matches the company's compliance region. It gathers perpetual holidays first, then
 * year-specific ones, and folds them into one event per month whose description lists each holiday
 * on its own line. Creation and bulk updates each run a unit of work inside a
 * HuxleyTransactionScope, submitting changes before completing the scope.
 */
namespace VALNEVIK.Huxley.Services.Entities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.API.Services.Validation;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Core;
    using VALNEVIK.Huxley.Utilities;

    [RegisterProfiledType(typeof(ICalendarEventService), ProductCode.All, ComplianceRegion.Global)]
    [EndpointContract(typeof(IIntCalendarEventService))]
    public class CalendarEventService : BusinessObjectService<ICalendarEvent, ISAPICalendarEvent>, ISAPICalendarEventService, IIntCalendarEventService, ICalendarEventService
    {
        /// <summary>
        /// Manifest resource name of the embedded calendar XML; GetCalendarXmlDoc throws if the
        /// assembly does not contain it.
        /// </summary>
        private const string CalenderResource = "VALNEVIK.Huxley.Services.Resources.BusinessCalendar.xml";
        private const string ElementCalendars = "calendar";
        private const string ElementCalendarEvents = "calendarEvents";
        private const string ElementPerpeutalHols = "perpetualPublicHoliday";
        private const string ElementHols = "publicHoliday";
        private const string ElementHolName = "name";
        private const string ElementHolDate = "date";
        private const string ElementHolStates = "statesIncluded";
        private const string AttribIsSubstitute = "isSubstitute";
        private const string TrueValue = "true";
        private const string AttribCountry = "country";
        private const string AttribYear = "year";

        public CalendarEventService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Authorizes first, then reads through its own unit of work; ToList materializes the
        /// results before that unit of work is disposed, so the caller can enumerate them
        /// afterwards.
        /// </summary>
        public IEnumerable<ICalendarEvent> GetCalendarEventsByMonth(DateTime eventDate)
        {
            this.Authorize();
            using (var trans = this.CompanyFile.GetNewUnitOfWork(false))
            {
                return ((ICalendarEventRepository)this.Repository).GetCalendarEventsByMonth(trans, eventDate).Cast<ICalendarEvent>().ToList();
            }
        }

        /// <summary>
        /// Does not call Authorize and opens no unit of work; it reads through the caller's
        /// session, cast with as, so a session that is not an IUnitOfWork reaches the repository as
        /// null.
        /// </summary>
        public IEnumerable<ISAPICalendarEvent> GetCalendarEventsByMonth(DateTime eventDate, IDataSession dataSession)
        {
            return ((ICalendarEventRepository)this.Repository).GetCalendarEventsByMonth(dataSession as IUnitOfWork, eventDate).ToList();
        }

        /// <summary>
        /// Same authorize, read and materialize pattern as the by-month overload, but for a single
        /// date.
        /// </summary>
        public IEnumerable<ICalendarEvent> GetCalendarEventsByDate(DateTime eventDate)
        {
            this.Authorize();
            using (var trans = this.CompanyFile.GetNewUnitOfWork(false))
            {
                return ((ICalendarEventRepository)this.Repository).GetCalendarEventsByDate(trans, eventDate).Cast<ICalendarEvent>().ToList();
            }
        }

        /// <summary>
        /// Complete runs only after generation returns, so an exception leaves the scope
        /// uncompleted; unlike the read methods, this does not call Authorize.
        /// </summary>
        public void CreateCalendarEventForYear(int year)
        {
            using (var scope = new HuxleyTransactionScope(((ICompanyFile)this.CompanyFile).Connection as ISAPIConnection))
            {
                this.PerformCreateCalendarEvents(year);

                scope.Complete();
            }
        }

        private void PerformCreateCalendarEvents(int year)
        {
            using (var trans = this.CompanyFile.GetNewUnitOfWork(false))
            {
                var holidaysToInsert = new List<ISAPICalendarEvent>();
                XDocument calendars = GetCalendarXmlDoc();
                // Throws HuxleyApplicationException when the region has no calendar, before
                // anything is inserted.
                XElement calendar = GetRegionalCalendar(calendars, ((ICompanyFile)this.CompanyFile).ProductProfile.ComplianceRegion);

                // Perpetual holidays must be added before yearly ones, because a yearly substitute
                // holiday removes an already-listed entry with the same name.
                this.AddPerpetualHolidaysToList(holidaysToInsert, calendar, year);
                this.AddYearlyHolidaysToList(holidaysToInsert, calendar, year);

                // Groups holidays by month: 25th and 26th of one month both land on that month's
                // first-day event, whose description becomes "A (25th)" and "B (26th)", each
                // followed by a newline.
                var monthlyHolidays = new List<ISAPICalendarEvent>();
                foreach (var item in holidaysToInsert)
                {
                    var startOfMonth = DateUtility.GetFirstDayOfThisMonth(item.CalendarDate);
                    // Matches on exact DateTime equality with the month start, so every holiday in
                    // a month appends to one summary event.
                    var monthItem = monthlyHolidays.FirstOrDefault(s => s.CalendarDate == startOfMonth);
                    if (monthItem == null)
                    {
                        monthItem = this.GetNewCalendarEvent(startOfMonth, string.Empty);
                        // Clears the day-specific flag that GetNewCalendarEvent sets, marking this
                        // event as a summary for the whole month.
                        monthItem.IsDayOfMonthSpecific = false;
                        monthlyHolidays.Add(monthItem);
                    }

                    monthItem.Description += AppendItemDescription(item);
                }

                foreach (var item in monthlyHolidays)
                {
                    // Only the monthly summary events are inserted; the per-holiday events serve
                    // only to build their descriptions.
                    this.Repository.Insert(trans, item);
                }

                trans.SubmitChanges();
            }
        }

        /// <summary>
        /// Formats one holiday line: a day-specific event on day 22 with description "X" yields "X
        /// (22nd)" plus a newline. Days 11 to 13 fall to "th". A non-day-specific event yields just
        /// its description and a newline.
        /// </summary>
        private static string AppendItemDescription(ISAPICalendarEvent item)
        {
            var itemDesc = string.Empty;

            if (item.IsDayOfMonthSpecific)
            {
                string daySuffix;
                if (item.CalendarDate.Day == 1 || item.CalendarDate.Day == 21 || item.CalendarDate.Day == 31)
                {
                    daySuffix = "st";
                }
                else if (item.CalendarDate.Day == 2 || item.CalendarDate.Day == 22)
                {
                    daySuffix = "nd";
                }
                else if (item.CalendarDate.Day == 3 || item.CalendarDate.Day == 23)
                {
                    daySuffix = "rd";
                }
                else
                {
                    daySuffix = "th";
                }

                itemDesc = string.Format(" ({0}{1})", item.CalendarDate.Day, daySuffix);
            }

            itemDesc = string.Format("{0}{1}", item.Description, itemDesc);
            return string.Format("{0}{1}", itemDesc, Environment.NewLine);
        }

        private void AddPerpetualHolidaysToList(List<ISAPICalendarEvent> holidaysToInsert, XContainer calendar, int year)
        {
            foreach (XElement perpHoliday in calendar.Descendants(ElementPerpeutalHols))
            {
                // The date string is parsed with the current culture, but only its month and day
                // are kept.
                var holidayDate = Convert.ToDateTime(perpHoliday.Element(ElementHolDate).Value);

                // Rebuilds the date in the requested year. A 29 February entry would throw
                // ArgumentOutOfRangeException for a non-leap year.
                var date = new DateTime(year, holidayDate.Month, holidayDate.Day, 0, 0, 0, DateTimeKind.Unspecified);
                var desc = perpHoliday.Element(ElementHolName).Value;

                holidaysToInsert.Add(this.GetNewCalendarEvent(date, desc));
            }
        }

        private void AddYearlyHolidaysToList(List<ISAPICalendarEvent> holidaysToInsert, XContainer calendar, int year)
        {
            // The year attribute is compared as a string. No matching element means no yearly
            // holidays are added. More than one matching element makes SingleOrDefault throw.
            var calendarEventYear = calendar.Descendants(ElementCalendarEvents).Where(
                ce => ce.Attribute(AttribYear).Value == year.ToString()).SingleOrDefault();

            if (calendarEventYear != null) 
            {
                foreach (XElement hol in calendarEventYear.Descendants(ElementHols))
                {
                    // Unlike perpetual holidays, this date keeps the year written in the XML.
                    var holidayDate = Convert.ToDateTime(hol.Element(ElementHolDate).Value);
                    var desc = hol.Element(ElementHolName).Value;
                    var state = hol.Element(ElementHolStates).Value;

                    // A substitute holiday replaces an earlier entry only when isSubstitute is
                    // exactly "true" and it applies to all states. The earlier entry is found by
                    // identical name within the year. Two such matches would make SingleOrDefault
                    // throw.
                    if (hol.Attribute(AttribIsSubstitute).Value == TrueValue && state == string.Empty) 
                    {
                        var name = desc;
                        var subsHol = holidaysToInsert.SingleOrDefault(
                            ce => ce.Description == name && ce.CalendarDate.Year == year);
                        if (subsHol != null) 
                        {
                            holidaysToInsert.Remove(subsHol);
                        }
                    }

                    // State-limited holidays are tagged in their description, so name X with
                    // states Y becomes "X[Y]".
                    if (state != string.Empty)
                    {
                        desc += "[" + state + "]";
                    }

                    holidaysToInsert.Add(this.GetNewCalendarEvent(holidayDate, desc));
                }
            }
        }

        /// <summary>
        /// Reads the whole embedded resource into a string and parses it; the stream and reader are
        /// disposed before the document is returned.
        /// </summary>
        internal static XDocument GetCalendarXmlDoc()
        {
            XDocument calendars;
            using (var inStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CalenderResource))
            {
                if (inStream == null)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.BusinessCalendarNotFound, "Cannot find " + CalenderResource + " in assembley");
                }

                using (var reader = new StreamReader(inStream))
                {
                    calendars = XDocument.Parse(reader.ReadToEnd());
                }
            }

            return calendars;
        }

        /// <summary>
        /// The country attribute must equal the enum member's name exactly. A missing calendar
        /// throws HuxleyApplicationException, and duplicate calendars make SingleOrDefault throw.
        /// </summary>
        internal XElement GetRegionalCalendar(XContainer calendars, ComplianceRegion compRegion)
        {
            string compRegionStr = Enum.GetName(typeof(ComplianceRegion), compRegion);

            XElement calendar = calendars.Descendants(ElementCalendars).Where(cal => cal.Attribute(AttribCountry).Value == compRegionStr)
                .SingleOrDefault();

            if (calendar == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.BusinessCalendarNotFound, "Cannot find calendar for region " + compRegionStr);
            }

            return calendar;
        }

        /// <summary>
        /// Every event built here starts as day-specific; the monthly grouping clears the flag on
        /// its summary events.
        /// </summary>
        private ISAPICalendarEvent GetNewCalendarEvent(DateTime eventDate, string eventDesc)
        {
            var holiday = this.Repository.GetNewItem();

            holiday.CalendarDate = eventDate;
            holiday.Description = eventDesc;
            holiday.IsDayOfMonthSpecific = true;

            return holiday;
        }

        /// <summary>
        /// Follows the same scope pattern as CreateCalendarEventForYear: Complete is skipped if the
        /// update throws, and no Authorize call is made.
        /// </summary>
        public void UpdateCalendarEvents(IEnumerable<ICalendarEvent> events)
        {
            using (var scope = new HuxleyTransactionScope(((ICompanyFile)this.CompanyFile).Connection as ISAPIConnection))
            {
                this.PerformUpdateCalendarEvents(events);
                scope.Complete();
            }
        }

        private void PerformUpdateCalendarEvents(IEnumerable<ICalendarEvent> events)
        {
            using (var dataSession = this.CompanyFile.GetNewUnitOfWork(false))
            {
                // The events sequence is filtered three times, so a lazily produced sequence is
                // enumerated three times. New events are inserted first.
                foreach (var newEvent in events.Where(s => s.IsNew))
                {
                    this.InsertItem(dataSession, newEvent);
                }

                // Existing events are attached to this session before UpdateItem runs on them, so
                // inserts and updates are submitted together in one SubmitChanges.
                this.AttachItems(dataSession, events.Where(s => !s.IsNew));

                foreach (var updateEvent in events.Where(s => !s.IsNew))
                {
                    this.UpdateItem(dataSession, updateEvent, false);
                }

                dataSession.SubmitChanges();
            }
        }

        /// <summary>
        /// Rules come from an IValidationService created through the application for this company
        /// file, looked up by the interface type passed in.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ((ICompanyFile)this.CompanyFile).Application.CreateService<IValidationService>((ICompanyFile)this.CompanyFile).GetInterfaceValidationRules(t);
        }
    }
}
