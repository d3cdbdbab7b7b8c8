/*
 * Holds a reporting data template: its list of payment summary fields and four sets of company,
 * contact and provider details. Fields is the mapped collection, and Lines wraps it as the
 * interface list. Each details object is unmapped and stored through a string property that
 * serializes it to JSON with System.Text.Json, cast to its value-object type, and deserializes it
 * on set, with null staying null both ways. GetReportablePaymentSummaryField looks a field up by
 * name and generated description.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An electronic reporting specification data template of the company file.
    /// </summary>
    public class ElectronicReportingSpecificationDataTemplate : EntityBase, ISAPIElectronicReportingSpecificationDataTemplate
    {
        public ISAPIElectronicReportingSpecificationDataTemplate Clone()
        {
            return CloneAs<ISAPIElectronicReportingSpecificationDataTemplate>();
        }

        [IncludeWithParent]
        public List<PaymentSummaryField> Fields { get; set; } = new List<PaymentSummaryField>();

        [NotMapped]
        public IList<IReportablePaymentSummaryField> Lines => new InterfaceList<IReportablePaymentSummaryField, PaymentSummaryField>(Fields);

        [NotMapped]
        public IPaymentSummaryCompanyDetails CompanyDetails { get; set; }

        [NotMapped]
        public IPaymentSummaryCompanyContactDetails ContactDetails { get; set; }

        /// <summary>
        /// The company details as the text column keeps them.
        /// </summary>
        [NotMapped]
        public IPaymentSummaryProviderDetails ProviderDetails { get; set; }

        [NotMapped]
        public IPaymentSummaryProviderContactDetails ProviderContactDetails { get; set; }

        public string ProviderDetailsData
        {
            // The cast throws InvalidCastException if ProviderDetails holds another implementation
            // of the interface; the same holds for the other three details properties.
            get { return ProviderDetails == null ? null : JsonSerializer.Serialize((PaymentSummaryProviderDetailsVO)ProviderDetails); }
            set { ProviderDetails = value == null ? null : JsonSerializer.Deserialize<PaymentSummaryProviderDetailsVO>(value); }
        }

        public string ProviderContactDetailsData
        {
            get { return ProviderContactDetails == null ? null : JsonSerializer.Serialize((PaymentSummaryProviderContactDetailsVO)ProviderContactDetails); }
            set { ProviderContactDetails = value == null ? null : JsonSerializer.Deserialize<PaymentSummaryProviderContactDetailsVO>(value); }
        }

        /// <summary>
        /// The template's field of this name with this generated description (no description and an empty one are
        /// the same); a null description takes the first field of the name.
        /// </summary>
        public IReportablePaymentSummaryField GetReportablePaymentSummaryField(string name, string generatedDescription)
        {
            // Ordering by RecordID makes the earliest stored match win. Example: fields (RecordID
            // 3, name X, no description) and (RecordID 5, X, "B"): looking up X with "" returns 3
            // because null counts as empty, with "B" returns 5, with null returns 3, and with "C"
            // returns null.
            return Fields.Where(f => f.Name == name)
                .OrderBy(f => f.RecordID)
                .FirstOrDefault(f => generatedDescription == null || (f.GeneratedDescription ?? string.Empty) == generatedDescription);
        }

        public string CompanyDetailsData
        {
            get { return CompanyDetails == null ? null : JsonSerializer.Serialize((PaymentSummaryCompanyDetailsVO)CompanyDetails); }
            set { CompanyDetails = value == null ? null : JsonSerializer.Deserialize<PaymentSummaryCompanyDetailsVO>(value); }
        }

        /// <summary>
        /// The contact details as the text column keeps them.
        /// </summary>
        public string ContactDetailsData
        {
            get { return ContactDetails == null ? null : JsonSerializer.Serialize((PaymentSummaryCompanyContactDetailsVO)ContactDetails); }
            set { ContactDetails = value == null ? null : JsonSerializer.Deserialize<PaymentSummaryCompanyContactDetailsVO>(value); }
        }
    }
}
