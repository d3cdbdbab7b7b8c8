/*
 * Adds factories for the parts of a reporting data template: the company and provider details with
 * their contacts, the payment summary fields of five kinds, and the references from fields to
 * payroll categories. No factory takes the template, so each returns a free-standing object.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// ElectronicReportingSpecificationDataTemplate
    /// </summary>
    public interface IElectronicReportingSpecificationDataTemplateService : IBusinessObjectService<IElectronicReportingSpecificationDataTemplate>
    {
        IPaymentSummaryCompanyDetails GetNewCompanyDetails();

        IPaymentSummaryCompanyContactDetails GetNewCompanyContactDetails();

        /// <summary>
        /// Each field factory takes the same two arguments, a name and a generated description, so
        /// the five kinds differ only in the type they return.
        /// </summary>
        ISuperannuationPaymentSummaryField GetNewSuperannuationPaymentSummaryField(string name, string generatedDescription);

        IFringeBenefitPaymentSummaryField GetNewFringeBenefitPaymentSummaryField(string name, string generatedDescription);

        IExemptFringeBenefitPaymentSummaryField GetNewExemptFringeBenefitPaymentSummaryField(string name, string generatedDescription);

        IStandardPaymentSummaryField GetNewStandardPaymentSummaryField(string name, string generatedDescription);

        INameablePaymentSummaryField GetNewNameablePaymentSummaryField(string name, string generatedDescription);

        IStandardPaymentSummaryFieldPayrollCategoryRef GetNewStandardPaymentSummaryFieldPayrollCategoryRef();

        ISuperannuationPaymentSummaryFieldPayrollCategoryRef GetNewSuperannuationPaymentSummaryFieldPayrollCategoryRef();

        IPaymentSummaryProviderDetails GetNewProviderDetails();

        IPaymentSummaryProviderContactDetails GetNewProviderContactDetails();
    }
}
