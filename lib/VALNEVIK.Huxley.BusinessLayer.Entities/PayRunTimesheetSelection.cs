/*
 * Records whether one employee's timesheet from StartDate is selected for a pay run; DateStart is
 * an unmapped, read-only alias of StartDate.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PayRunTimesheetSelection : EntityBase, IPayRunTimesheetSelection
    {
        public int PayRunId { get; set; }

        public int EmployeeId { get; set; }

        public DateTime StartDate { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DateTime DateStart => StartDate;

        public bool Selected { get; set; }
    }
}
