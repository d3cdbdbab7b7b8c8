using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A pay event reported for an employee payment.
    /// </summary>
    public class EmployeePayEvent : EntityBase, IEmployeePayEvent
    {
        public int PayRunId { get; set; }

        public int EmployeePaymentEventId { get; set; }

        public bool IsSent { get; set; }

        /// <summary>The single touch payroll pay run the pay event belongs to.</summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("StpPayRunGuid")]
        public System.Guid PayrunId { get; set; }

        public System.DateTime CreationDate { get; set; }

        /// <summary>What happened to the pay ("Created" for a pay or its reversal).</summary>
        public string EventType { get; set; }

        public bool IsAdjustment { get; set; }

        /// <summary>When the pay event was processed; none while the report's status is not known.</summary>
        public System.DateTime? ProcessDate { get; set; }
    }
}
