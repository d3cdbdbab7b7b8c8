/*
 * Declares the pay run service, which runs a pay run from employee payment templates, deletes
 * templates and marks selected templates active.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PayRun
    /// </summary>
    public interface IPayRunService : IBusinessObjectService<IPayRun>
    {
        IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(int payRunId, IEnumerable<int> templateIdsToDelete);

        /// <summary>
        /// Takes the same arguments as the overload above and also returns validation results
        /// through an out parameter.
        /// </summary>
        IEnumerable<IEmployeePaymentEvent> ExecutePayRunFromTemplates(int payRunId, IEnumerable<int> templateIdsToDelete, out IEnumerable<IValidationResult> validationResults);

        bool DeleteEmployeePaymentTemplates(IEnumerable<int> employeePaymentTemplateIds);

        void MarkSelectedTemplatesActive(int payRunId, IEnumerable<int> selectedTemplateIds);
    }
}
