using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A field of an electronic reporting template; each kind of field is a table that extends this one.
    /// </summary>
    public class PaymentSummaryField : EntityBase, IReportablePaymentSummaryField
    {
        public int ElectronicReportingSpecificationDataTemplateId { get; set; }

        public string Name { get; set; }

        public string GeneratedDescription { get; set; }
    }
}
