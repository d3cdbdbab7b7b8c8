using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A payment summary field that the user names.
    /// </summary>
    public class NameablePaymentSummaryField : StandardPaymentSummaryField, ISAPINameablePaymentSummaryField
    {
        public string Description { get; set; }
    }
}
