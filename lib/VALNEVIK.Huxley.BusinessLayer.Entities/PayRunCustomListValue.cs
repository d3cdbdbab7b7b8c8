/*
 * Links one custom list value to a pay run's employee filter, each by its id.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class PayRunCustomListValue : EntityBase, IPayRunCustomListValue
    {
        public int ProcessPayrollEmployeeFilterId { get; set; }

        public int CustomListValueId { get; set; }
    }
}
