using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee payment template of the company file.
    /// </summary>
    public class EmployeePaymentTemplate : EntityBase, ISAPIEmployeePaymentTemplate
    {
        public int? PayRunId { get; set; }

        public bool IsActive { get; set; }

        public ISAPIEmployeePaymentTemplate Clone()
        {
            return CloneAs<ISAPIEmployeePaymentTemplate>();
        }
    }
}
