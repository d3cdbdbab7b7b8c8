/*
 * Adds four yes/no reference checks to the employee payment template contract. Each runs in the
 * caller's data session against an integer id: a tax category, an employee, a job or a category.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the EmployeePaymentTemplate service.
    /// </summary>
    public interface ISAPIEmployeePaymentTemplateService : IIntEmployeePaymentTemplateService, ISAPIBusinessObjectService<IEmployeePaymentTemplate>
    {
        bool HasReferenceToTaxPayrollCategory(IDataSession ds, int taxPayrollCategoryId);

        bool HasReferenceToEmployee(IDataSession ds, int employeeId);

        bool HasReferenceToJob(IDataSession session, int jobId);

        /// <summary>
        /// The employee payment event contract declares the same check.
        /// </summary>
        bool HasReferenceToCategoryId(IDataSession session, int categoryId);
    }
}
