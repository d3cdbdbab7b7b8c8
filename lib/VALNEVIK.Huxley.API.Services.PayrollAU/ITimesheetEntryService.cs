/*
 * Extends the generic business object service for timesheet entries with a yes-or-no check for a
 * reference between a card id and an hourly wages payroll category id.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntryService : IBusinessObjectService<ITimesheetEntry>
    {
        bool HasReferenceToPayrollCategoryForEmployee(int cardId, int hourlyWagesPayrollCategoryId);
    }
}
