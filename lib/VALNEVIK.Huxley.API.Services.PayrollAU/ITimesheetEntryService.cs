using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntryService : IBusinessObjectService<ITimesheetEntry>
    {
    }
}
