/*
 * Requires every nameable line of an employee payment summary with a positive amount to have some
 * description. A line with no description of its own falls back to the matching field of a data
 * template. That template is reached by following the summary's session to its electronic
 * reporting specification and then to the specification's template. The rule fails with
 * PaySummaryFieldDescriptionExists when the template field has neither a Description nor a
 * GeneratedDescription.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentSummaryValidation
    {
        public static bool ValidateNameableLinesDescriptionExists(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile) args.CompanyFile;
            IUnitOfWork unitOfWork = (IUnitOfWork) args.DataSession;

            IEmployeePaymentSummary paymentSummary = (IEmployeePaymentSummary) businessObject;

            // OfType skips lines that are not nameable, so a summary with no such lines passes.
            foreach (var x in paymentSummary.Lines.OfType<INameableEmployeePaymentSummaryField>())
            {
                // A zero or negative amount, or a line with its own description, needs no lookup.
                if (x.Amount > 0 && string.IsNullOrEmpty(x.Description))
                {
                    // The three repository lookups run only for a line that needs the fallback,
                    // and they are repeated for each such line.
                    ISAPIPaymentSummarySession paymentSummarySession = companyFile.RepositoryFactory.GetRepository<ISAPIPaymentSummarySession>()
                        .GetItemById(unitOfWork, paymentSummary.PaymentSummarySessionId);

                    ISAPIElectronicReportingSpecification electronicReportingSpecification =  companyFile.RepositoryFactory.GetRepository<ISAPIElectronicReportingSpecification>()
                        .GetItemById(unitOfWork, paymentSummarySession.ElectronicReportingSpecificationId);

                    ISAPIElectronicReportingSpecificationDataTemplate electronicReportingSpecificationDataTemplate = companyFile.RepositoryFactory.GetRepository<ISAPIElectronicReportingSpecificationDataTemplate>()
                        .GetItemById(unitOfWork, electronicReportingSpecification.ElectronicReportingSpecificationDataTemplateId);

                    int fieldId = x.ReportablePaymentSummaryFieldId;

                    // Single needs exactly one template line whose Id equals the line's
                    // ReportablePaymentSummaryFieldId, and the cast needs that template line to be
                    // nameable.
                    var paymentSummaryField = (INameablePaymentSummaryField) electronicReportingSpecificationDataTemplate.Lines.Single(e => e.Id == fieldId);

                    if (string.IsNullOrEmpty(paymentSummaryField.Description) && string.IsNullOrEmpty(paymentSummaryField.GeneratedDescription))
                    {
                        args.Result.Code = ValidationCodes.PaySummaryFieldDescriptionExists;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
