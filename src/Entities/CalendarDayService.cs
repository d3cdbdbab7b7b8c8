/*
 * Works out working and non-working dates for a company and stores its working-week settings and
 * calendar-day overrides. The seven weekday flags are read from company settings into a DayOfWeek
 * map, and stored calendar days act as per-date overrides that decide a date whatever its weekday.
 * Lookups each open their own unit of work, pass it to the repository or helper, and finish all
 * reads before it is disposed. Updates change the settings flags first, then delete or save
 * calendar days, all inside one transaction scope that is completed only after every step returns.
 */
namespace VALNEVIK.Huxley.Services.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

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
	using VALNEVIK.Huxley.ServiceModel;
	using VALNEVIK.Huxley.Services.API.Core;
	using VALNEVIK.Huxley.Services.API.EntityServices;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Utilities;
	using VALNEVIK.Huxley.Utilities.Context;
	using ISAPIValidationService = VALNEVIK.Huxley.Services.API.Validation.ISAPIValidationService;

	[RegisterProfiledType(typeof(ICalendarDayService), ProductCode.Undefined, ComplianceRegion.Global)]
	[EndpointContract(typeof(IIntCalendarDayService))]
	public class CalendarDayService : Core.BusinessObjectService<ICalendarDay, ISAPICalendarDay>, ISAPICalendarDayService
	{
		public CalendarDayService(ICompanyFile cf)
			: base(cf)
		{
		}

		public IEnumerable<ICalendarDay> GetCalendarDaysByMonth(DateTime calendarMonth)
		{
			this.Authorize();

			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				// ToList runs the query before the unit of work is disposed, so callers never
				// enumerate a closed session.
				return ((ICalendarDayRepository)this.Repository).GetCalendarDaysByMonth(ds, calendarMonth).Cast<ICalendarDay>().ToList();
			}
		}

		/// <summary>
		/// Shared by the public overload, which supplies its own unit of work and authorisation.
		/// </summary>
		private ICalendarDay GetCalendarDayByDate(IUnitOfWork ds, DateTime calendarDate)
		{
			return ((ICalendarDayRepository)this.Repository).GetCalendarDayByDate(ds, calendarDate);
		}

		public ICalendarDay GetCalendarDayByDate(DateTime calendarDate)
		{
			this.Authorize();

			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				return this.GetCalendarDayByDate(ds, calendarDate);
			}
		}

		/// <summary>
		/// Gets the first available working date from the supplied date.
		/// </summary>
		/// <param name="fromDate">
		/// The date from which to start looking for the earliest working date.
		/// </param>
		/// <param name="companyWorkingWeek">
		/// The company's standard working days in the week.
		/// </param>
		/// <param name="workingCalendarDays">
		/// Any dates that are working dates despite being closed for the company.
		/// </param>
		/// <returns>
		/// If no working date is found, <see cref="DateTime.MinValue"/>, otherwise the first working date.
		/// </returns>
		private DateTime GetEarliestWorkingDate(DateTime fromDate, Dictionary<DayOfWeek, bool> companyWorkingWeek, IDictionary<DateTime, bool> workingCalendarDays)
		{
			DateTime foundDate = DateTime.MinValue;
			// The walk's start is the later of today and fromDate; this value sets the year
			// boundary and is returned when no weekday is working.
			DateTime currentCalendarDate = DateUtility.TodayForServices();  
			if (fromDate > DateUtility.TodayForServices())
			{
				currentCalendarDate = fromDate;
			}

			if (!companyWorkingWeek.ContainsValue(true))
			{
				// The company allows for no working days in a week, just return the start date
				return currentCalendarDate;
			}

			// The loop stops when a date is found or the current date equals this boundary, one
			// year before the start.
			DateTime yearBoundary = currentCalendarDate.AddYears(-1);
			int daysToGoBackward = 0;
			while (foundDate == DateTime.MinValue && currentCalendarDate != yearBoundary)
			{
				// Each pass steps back one more day from fromDate, so the result is on or before
				// fromDate. With Monday to Friday working and no overrides, a Saturday fromDate
				// checks Saturday, then returns Friday.
				currentCalendarDate = fromDate.AddDays(-daysToGoBackward);
				// An override wins over the weekday: a stored false rejects a normally working
				// day, and a stored true accepts a weekend day. Keys match by exact DateTime, time
				// of day included.
				if (workingCalendarDays.ContainsKey(currentCalendarDate))
				{
					if (workingCalendarDays[currentCalendarDate])
					{
						foundDate = currentCalendarDate;
					}
				}
				else if (companyWorkingWeek[currentCalendarDate.DayOfWeek])
				{
					foundDate = currentCalendarDate;
				}

				daysToGoBackward++;
			}

			// Still DateTime.MinValue if nothing matched before the boundary.
			return foundDate;
		}

		private Dictionary<DateTime, DateTime> GetEarliestWorkingDates(IEnumerable<DateTime> fromDates, Dictionary<DayOfWeek, bool> companyWorkingWeek, IDictionary<DateTime, bool> workingCalendarDays)
		{
			var dates = new Dictionary<DateTime, DateTime>();
			foreach (var date in fromDates)
			{
				var earliestWorkingDate = this.GetEarliestWorkingDate(date, companyWorkingWeek, workingCalendarDays);
				// Add throws on a repeated date; the public caller passes Distinct dates to avoid
				// that.
				dates.Add(date, earliestWorkingDate);
			}

			return dates;
		}

		public Dictionary<DateTime, DateTime> GetEarliestWorkingDates(IEnumerable<DateTime> fromDates)
		{
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				var companyWorkingWeek = this.GetCompanyWorkingWeek(ds);
				var dates = fromDates.ToList();
				// Min and Max throw on an empty list. Overrides are loaded from a year before the
				// earliest date, matching the backward walk, so one query serves every date.
				var fromMinDate = dates.Min().AddYears(-1);
				var toMaxDate = dates.Max();
				var workingDates = ((ICalendarDayRepository)this.Repository).GetWorkingDatesByDateRange(ds, fromMinDate, toMaxDate);
				return this.GetEarliestWorkingDates(dates.Distinct(), companyWorkingWeek, workingDates);
			}
		}

		public DateTime GetNextWorkingDate(DateTime fromDate)
		{
			using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
			{
				DateTime nextWorkingDate;

				// The search covers the day after fromDate up to, but not including, the same day
				// next month.
				DateTime fromDateWithOffset = fromDate.AddDays(1);
				DateTime toDateWithOffset = fromDate.AddMonths(1);

				var companyWorkingWeek = this.GetCompanyWorkingWeek(ds);
				if (!companyWorkingWeek.ContainsValue(true))
				{
					// The company allows for no working days in a week, just return the following date
					return fromDateWithOffset;
				}

				nextWorkingDate = fromDateWithOffset;
				var workingDates = ((ICalendarDayRepository)this.Repository).GetWorkingDatesByDateRange(ds, fromDateWithOffset, toDateWithOffset);
				for (DateTime currentCalendarDate = fromDateWithOffset;
					currentCalendarDate < toDateWithOffset;
					currentCalendarDate = currentCalendarDate.AddDays(1))
				{
					// Weekdays marked non-working are skipped before any override is checked, so
					// an override cannot open such a day here.
					if (IsNonWorkingDay(currentCalendarDate, companyWorkingWeek))
					{
						continue;
					}

					bool workingDate;
					// A date with no override counts as working; only a stored false rejects it.
					// With Monday to Friday working and fromDate a Friday, Saturday and Sunday are
					// skipped and Monday is returned.
					if (!workingDates.TryGetValue(currentCalendarDate, out workingDate) || workingDate) // mark it as a working date if it does not exist
					{
						// This date is the earliest working date for the company
						nextWorkingDate = currentCalendarDate;
						break;
					}
				}

				// If no date in the month qualifies, the day after fromDate is returned.
				return nextWorkingDate;
			}
		}

		private static bool IsNonWorkingDay(DateTime checkDate, Dictionary<DayOfWeek, bool> workingWeek)
		{
			// The indexer throws for a missing day; GetCompanyWorkingWeek always supplies all
			// seven.
			return workingWeek[checkDate.DayOfWeek] == false;
		}

		public DateTime GetEarliestWorkingDate(DateTime fromDate)
		{
			// The dictionary holds a single entry for fromDate, so FirstOrDefault yields that pair
			// and Value is its result.
			return this.GetEarliestWorkingDates(new[] {fromDate})
				.FirstOrDefault()
				.Value;
		}

		private Dictionary<DayOfWeek, bool> GetCompanyWorkingWeek(IUnitOfWork ds)
		{
			var companySettings =
				(IIntCompanySettings)this.CompanyFile.Application.CreateService<ISAPICompanySettingsService>(this.CompanyFile)
					.GetSettings(ds);
			// Each DayOfWeek gets its stored business-day flag, and the lookups above depend on
			// every day being present.
			return new Dictionary<DayOfWeek, bool>
			{
				{ DayOfWeek.Sunday, companySettings.IsSundayBusinessDay },
				{ DayOfWeek.Monday, companySettings.IsMondayBusinessDay },
				{ DayOfWeek.Tuesday, companySettings.IsTuesdayBusinessDay },
				{ DayOfWeek.Wednesday, companySettings.IsWednesdayBusinessDay },
				{ DayOfWeek.Thursday, companySettings.IsThursdayBusinessDay },
				{ DayOfWeek.Friday, companySettings.IsFridayBusinessDay },
				{ DayOfWeek.Saturday, companySettings.IsSaturdayBusinessDay }
			};
		}

		/// <summary>
		/// Updates the <see cref="ISAPICompanySettings"/> and the <see cref="ISAPICalendarDay"/> to the given working days.
		/// </summary>
		/// <param name="standardWeekDays">
		/// The standard working week.
		/// </param>
		/// <param name="customOpenDays">
		/// The custom open days that override the standard working week.
		/// </param>
		public void UpdateDaysOff(IEnumerable<KeyValuePair<DayOfWeek, bool>> standardWeekDays, IEnumerable<ICalendarDay> customOpenDays)
		{
			using (var transaction = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
			{
				using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
				{
					// Weekday flags are set first and their stored days cleared; then the supplied
					// custom days are reconciled against what remains.
					this.SetupDefaultDays(standardWeekDays, ds, true);
					this.ApplyCustomisations(ds, customOpenDays);
				}

				// Reached only if both steps return without throwing.
				transaction.Complete();
			}
		}

		/// <summary>
		/// Initialises the <see cref="ISAPICompanySettings"/> to the given working days.
		/// </summary>
		/// <param name="standardWeekDays">
		/// The standard working week.
		/// </param>
		public void InitialiseDaysOff(IEnumerable<KeyValuePair<DayOfWeek, bool>> standardWeekDays)
		{
			using (var transaction = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
			{
				using (IUnitOfWork ds = this.CompanyFile.GetNewUnitOfWork(false))
				{
					// Passing false keeps existing calendar days, so only the weekday flags
					// change.
					this.SetupDefaultDays(standardWeekDays, ds, false);
				}

				transaction.Complete();
			}
		}

		private void ApplyCustomisations(IUnitOfWork ds, IEnumerable<ICalendarDay> customOpenDays)
		{
			if (customOpenDays == null)
			{
				return;
			}

			// Any stored day whose Id does not match a non-new supplied day is deleted; a new
			// supplied day never matches, so it cannot keep a stored row.
			foreach (ISAPICalendarDay existingDay in this.Repository.GetAllItemsE(ds))
			{
				ISAPICalendarDay day = existingDay;
				int matched = customOpenDays.Count(s => !s.Id.IsNew() && s.Id == day.Id);
				if (matched == 0)
				{
					// existing day is no longer custom open
					this.DeleteItem(ds, existingDay);
				}
			}

			foreach (ICalendarDay customOpenDay in customOpenDays)
			{
				// New days are inserted and the rest updated, then one SubmitChanges saves
				// deletes, inserts and updates together.
				if (customOpenDay.IsNew)
				{
					// new custom open day
					this.InsertItem(ds, customOpenDay);
				}
				else
				{
					// existing custom open day
					this.UpdateItem(ds, customOpenDay, false);
				}
			}

			ds.SubmitChanges();
		}

		private void SetupDefaultDays(IEnumerable<KeyValuePair<DayOfWeek, bool>> standardWeekDays, IUnitOfWork ds, bool clearCustomisations)
		{
			// A null or empty list leaves the settings unchanged and also skips clearing any
			// calendar days.
			if (standardWeekDays == null || !standardWeekDays.Any())
			{
				return;
			}

			var svc =
				this.CompanyFile.Application.CreateService<ICompanySettingsService>(this.CompanyFile);
			// Settings are loaded without the unit of work passed in; days absent from the list
			// keep their stored flags, and for a repeated day the last value wins.
			var companySettings = svc.GetSettings() as ISAPICompanySettings;
			foreach (KeyValuePair<DayOfWeek, bool> day in standardWeekDays)
			{
				switch (day.Key)
				{
					case DayOfWeek.Sunday:
						companySettings.IsSundayBusinessDay = day.Value;
						break;
					case DayOfWeek.Monday:
						companySettings.IsMondayBusinessDay = day.Value;
						break;
					case DayOfWeek.Tuesday:
						companySettings.IsTuesdayBusinessDay = day.Value;
						break;
					case DayOfWeek.Wednesday:
						companySettings.IsWednesdayBusinessDay = day.Value;
						break;
					case DayOfWeek.Thursday:
						companySettings.IsThursdayBusinessDay = day.Value;
						break;
					case DayOfWeek.Friday:
						companySettings.IsFridayBusinessDay = day.Value;
						break;
					case DayOfWeek.Saturday:
						companySettings.IsSaturdayBusinessDay = day.Value;
						break;
				}

				if (clearCustomisations)
				{
					// Each listed weekday has all its stored calendar days deleted, whether its
					// new flag is true or false.
					this.ClearDayOfWeekCustomisations(day.Key, ds);
				}
			}

			// Settings are saved once, after every listed day has been applied.
			svc.SetSettings(companySettings);
		}

		private void ClearDayOfWeekCustomisations(DayOfWeek dayOfWeek, IUnitOfWork ds)
		{
			foreach (ISAPICalendarDay item in ((ICalendarDayRepository)this.Repository).GetItemsByDayOfWeek(ds, dayOfWeek))
			{
				this.DeleteItem(ds, item);
			}
		}

		public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
		{
			// Returns the interface-level rules from a validation service created on each call, in
			// place of the base class's rules.
			return
				(this.CompanyFile.Application.CreateService<IValidationService>(this.CompanyFile) as ISAPIValidationService)
					.GetInterfaceValidationRules(t);
		}
	}
}
