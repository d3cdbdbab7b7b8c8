/*
 * Declares a builder that produces additional information for an employee payment summary from the
 * employment basis, an int named fileName and the summary.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Outbound;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
	public interface IEmployeePaymentSummaryAdditionalInfoBuilder
	{
        EmployeePaymentSummaryAdditionalInfo Build(EmploymentType employmentBasis, int fileName, IEmployeePaymentSummary employeePaymentSummary);
	}
}
