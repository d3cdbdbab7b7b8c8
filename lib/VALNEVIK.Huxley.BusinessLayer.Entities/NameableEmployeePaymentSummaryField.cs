/*
 * Adds a free-text Description to a standard employee payment summary field.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class NameableEmployeePaymentSummaryField : StandardEmployeePaymentSummaryField, INameableEmployeePaymentSummaryField
    {
        public string Description { get; set; }
    }
}
