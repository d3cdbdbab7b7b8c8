/*
 * Stores electronic reporting specification data templates through the base repository. It also
 * builds the empty parts of a payment summary template: company and provider details with their
 * contact details, fields of five kinds, and two kinds of payroll category reference. None of
 * these factories takes a data session or unit of work, and each call returns a new object that
 * nothing here stores.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ElectronicReportingSpecificationDataTemplate
    /// </summary>
    public class ElectronicReportingSpecificationDataTemplateRepository : RepositoryBase<ElectronicReportingSpecificationDataTemplate, ISAPIElectronicReportingSpecificationDataTemplate>, IElectronicReportingSpecificationDataTemplateRepository
    {
        /// <summary>
        /// Returns a new value object with nothing set; the caller fills in the company details.
        /// </summary>
        public IPaymentSummaryCompanyDetails GetNewCompanyDetails() => new PaymentSummaryCompanyDetailsVO();

        /// <summary>
        /// Returns a new contact details value object with nothing set.
        /// </summary>
        public IPaymentSummaryCompanyContactDetails GetNewCompanyContactDetails() => new PaymentSummaryCompanyContactDetailsVO();

        /// <summary>
        /// Each field factory sets only the name and the generated description; the factories
        /// differ only in the field class they create.
        /// </summary>
        public ISuperannuationPaymentSummaryField GetNewSuperannuationPaymentSummaryField(string name, string generatedDescription)
            => new SuperannuationPaymentSummaryField { Name = name, GeneratedDescription = generatedDescription };

        public IFringeBenefitPaymentSummaryField GetNewFringeBenefitPaymentSummaryField(string name, string generatedDescription)
            => new FringeBenefitPaymentSummaryField { Name = name, GeneratedDescription = generatedDescription };

        public IExemptFringeBenefitPaymentSummaryField GetNewExemptFringeBenefitPaymentSummaryField(string name, string generatedDescription)
            => new ExemptFringeBenefitPaymentSummaryField { Name = name, GeneratedDescription = generatedDescription };

        public IStandardPaymentSummaryField GetNewStandardPaymentSummaryField(string name, string generatedDescription)
            => new StandardPaymentSummaryField { Name = name, GeneratedDescription = generatedDescription };

        public INameablePaymentSummaryField GetNewNameablePaymentSummaryField(string name, string generatedDescription)
            => new NameablePaymentSummaryField { Name = name, GeneratedDescription = generatedDescription };

        /// <summary>
        /// Returns an empty reference for the caller to point at a payroll category. Standard and
        /// superannuation fields each have their own reference type.
        /// </summary>
        public IStandardPaymentSummaryFieldPayrollCategoryRef GetNewStandardPaymentSummaryFieldPayrollCategoryRef() => new StandardPaymentSummaryFieldPayrollCategoryRefVO();

        public ISuperannuationPaymentSummaryFieldPayrollCategoryRef GetNewSuperannuationPaymentSummaryFieldPayrollCategoryRef() => new SuperannuationPaymentSummaryFieldPayrollCategoryRefVO();

        /// <summary>
        /// Provider details and their contact details are built the same way as the company ones
        /// above, with nothing set.
        /// </summary>
        public IPaymentSummaryProviderDetails GetNewProviderDetails() => new PaymentSummaryProviderDetailsVO();

        public IPaymentSummaryProviderContactDetails GetNewProviderContactDetails() => new PaymentSummaryProviderContactDetailsVO();
    }
}
