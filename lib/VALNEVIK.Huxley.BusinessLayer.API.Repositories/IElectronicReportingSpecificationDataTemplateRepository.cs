/*
 * Declares factories for the parts of an electronic reporting specification data template: company
 * and provider details with their contact details, several kinds of payment summary field, and
 * payroll category references for standard and superannuation fields.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ElectronicReportingSpecificationDataTemplate
    /// </summary>
    public interface IElectronicReportingSpecificationDataTemplateRepository : IRepository<ISAPIElectronicReportingSpecificationDataTemplate>
    {
        IPaymentSummaryCompanyDetails GetNewCompanyDetails();

        IPaymentSummaryCompanyContactDetails GetNewCompanyContactDetails();

        /// <summary>
        /// Each field factory takes a name and a generated description; there are five kinds:
        /// superannuation, fringe benefit, exempt fringe benefit, standard and nameable.
        /// </summary>
        ISuperannuationPaymentSummaryField GetNewSuperannuationPaymentSummaryField(string name, string generatedDescription);

        IFringeBenefitPaymentSummaryField GetNewFringeBenefitPaymentSummaryField(string name, string generatedDescription);

        IExemptFringeBenefitPaymentSummaryField GetNewExemptFringeBenefitPaymentSummaryField(string name, string generatedDescription);

        IStandardPaymentSummaryField GetNewStandardPaymentSummaryField(string name, string generatedDescription);

        INameablePaymentSummaryField GetNewNameablePaymentSummaryField(string name, string generatedDescription);

        /// <summary>
        /// The reference factories take no arguments and match the standard and superannuation
        /// field kinds.
        /// </summary>
        IStandardPaymentSummaryFieldPayrollCategoryRef GetNewStandardPaymentSummaryFieldPayrollCategoryRef();

        ISuperannuationPaymentSummaryFieldPayrollCategoryRef GetNewSuperannuationPaymentSummaryFieldPayrollCategoryRef();

        IPaymentSummaryProviderDetails GetNewProviderDetails();

        IPaymentSummaryProviderContactDetails GetNewProviderContactDetails();
    }
}
