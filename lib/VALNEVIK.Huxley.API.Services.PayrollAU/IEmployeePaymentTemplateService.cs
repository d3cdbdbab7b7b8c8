/*
 * Adds factories for each kind of pay template line and for template allocations. It also previews
 * the journal transactions that would come from the template itself, without first building an
 * event.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public interface IEmployeePaymentTemplateService : IBusinessObjectService<IEmployeePaymentTemplate>
    {
        IEmployeePaymentTemplateLine GetNewLine();

        IEmployeePaymentTemplateTaxLine GetNewTaxLine();

        IEmployeePaymentTemplateEntitlementLine GetNewEntitlementLine();

        IEmployeePaymentTemplateDeductionLine GetNewDeductionLine();

        IEmployeePaymentTemplateExpenseLine GetNewExpenseLine();

        IEmployeePaymentTemplateHourlyWagesLine GetNewHourlyWagesLine();

        IEmployeePaymentTemplateSuperannuationExpenseLine GetNewSuperannuationExpenseLine();

        /// <summary>
        /// Builds an allocation from an amount, the allocation type that says how the amount is
        /// applied, and the banking details it goes to.
        /// </summary>
        IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation(decimal amount, VALNEVIK.Huxley.API.Entities.AllocationType allocationType, VALNEVIK.Huxley.API.ValueObjects.IBankingDetails bankingDetails);

        IEnumerable<IJournalTransaction> PreviewEventFromTemplate(IEmployeePaymentTemplate template);
    }
}
