/*
 * Matches employee cards whose payroll termination date falls on the same calendar day as the
 * given date.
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
    /// Employees whose employment ended on this day.
    /// </summary>
    public class EmployeeTerminationDateCriterion : ICardCriterion
    {
        private readonly DateTime _terminationDate;

        public EmployeeTerminationDateCriterion(DateTime terminationDate)
        {
            _terminationDate = terminationDate;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // A card with no payroll row or no termination date fails the null and HasValue checks
            // in turn before the day comparison; Payroll is queried again at each step.
            return c.Type == CardType.Employee && Payroll(ds, c) != null && Payroll(ds, c).TerminationDate.HasValue && Payroll(ds, c).TerminationDate.Value.Date == _terminationDate.Date;
        }

        private static EmployeePayrollDetails Payroll(IDataSession ds, VALNEVIK.Huxley.BusinessLayer.Entities.Card card)
        {
            // This is the same lookup as the start-date criterion: it casts the session to
            // HuxleyDataContext, which throws for other session types, and takes the first
            // matching row or null.
            return ((HuxleyDataContext)ds).GetTable<EmployeePayrollDetails>().FirstOrDefault(p => p.EmployeeId == card.RecordID);
        }
    }
}
