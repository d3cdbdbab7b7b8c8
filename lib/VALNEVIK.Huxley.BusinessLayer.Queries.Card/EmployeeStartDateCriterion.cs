/*
 * Matches employee cards whose payroll start date falls on the same calendar day as the given
 * date, reading payroll details through the data session.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.Card;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Card
{
    /// <summary>
    /// Employees who started on this day.
    /// </summary>
    public class EmployeeStartDateCriterion : ICardCriterion
    {
        private readonly DateTime _startDate;

        public EmployeeStartDateCriterion(DateTime startDate)
        {
            _startDate = startDate;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Non-employees are rejected before any lookup; each Payroll call below queries the
            // table again, and comparing .Date ignores time of day, so 9:00 and 17:30 on one day
            // both match.
            return c.Type == CardType.Employee && Payroll(ds, c) != null && Payroll(ds, c).StartDate.HasValue && Payroll(ds, c).StartDate.Value.Date == _startDate.Date;
        }

        private static EmployeePayrollDetails Payroll(IDataSession ds, VALNEVIK.Huxley.BusinessLayer.Entities.Card card)
        {
            // The session must be a HuxleyDataContext or this cast throws; it returns the first
            // row for the card's RecordID, or null when there is none.
            return ((HuxleyDataContext)ds).GetTable<EmployeePayrollDetails>().FirstOrDefault(p => p.EmployeeId == card.RecordID);
        }
    }
}
