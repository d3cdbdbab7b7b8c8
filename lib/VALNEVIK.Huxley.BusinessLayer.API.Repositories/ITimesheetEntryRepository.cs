using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntryRepository : IRepository<ISAPITimesheetEntry>
    {
    }
}
