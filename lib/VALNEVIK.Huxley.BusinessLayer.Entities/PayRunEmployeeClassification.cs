/*
 * Links one employment classification to a pay run's employee filter, each by its id.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PayRunEmployeeClassification : EntityBase, IPayRunEmployeeClassification
    {
        public int ProcessPayrollEmployeeFilterId { get; set; }

        public int EmploymentClassificationId { get; set; }
    }
}
