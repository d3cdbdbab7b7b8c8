using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the TimesheetEntry service.
    /// </summary>
    public interface ISAPITimesheetEntryService : IIntTimesheetEntryService, ISAPIBusinessObjectService<ITimesheetEntry>
    {
        bool HasReferenceToPayrollCategoryForEmployee(IDataSession ds, int employeeId, int payrollCategoryId);

        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession ds, int hourlyWagesPayrollCategoryId);

        void RemoveJobReferences(IDataSession ds, int jobId);
    }
}
