using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The hours of a timesheet or an activity slip that a pay (or its template) pays.</summary>
    public class PayRunTimeAllocationData : EntityBase, IPayRunTimeAllocationData
    {
        public int? EmployeePaymentEventID { get; set; }

        public int? EmployeePaymentTemplateID { get; set; }

        public int? TimeSheetId { get; set; }

        public int? ActivitySlipId { get; set; }

        public decimal HoursPaid { get; set; }
    }
}
