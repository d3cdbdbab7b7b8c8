using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of an employee's pay that a liability payment line pays.</summary>
    public class PayLiabilityDetails : EntityBase, IPayLiabilityDetails
    {
        public int? PayLiabilityEventLineId { get; set; }

        public int EmployeePaymentEventId { get; set; }

        public int EmployeePaymentEventLineId { get; set; }
    }
}
