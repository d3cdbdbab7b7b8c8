/*
 * Aggregate holding the reportable payment summary fields and the company, contact, provider and
 * provider-contact details; a specification points to it through its data template id.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An electronic reporting specification data template of the company file.
    /// </summary>
    public interface IElectronicReportingSpecificationDataTemplate : IAggregateRoot
    {
        int Id { get; }

        IList<IReportablePaymentSummaryField> Lines { get; }

        IPaymentSummaryCompanyDetails CompanyDetails { get; set; }

        IPaymentSummaryCompanyContactDetails ContactDetails { get; set; }

        IPaymentSummaryProviderDetails ProviderDetails { get; set; }

        IPaymentSummaryProviderContactDetails ProviderContactDetails { get; set; }

        /// <summary>
        /// Returns one of the template's reportable fields for a field name, passing along a
        /// generated description.
        /// </summary>
        IReportablePaymentSummaryField GetReportablePaymentSummaryField(string name, string generatedDescription);
    }
}
