using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a timesheet entry.
    /// </summary>
    public interface ISAPITimesheetEntry : ITimesheetEntry, ICloneable<ISAPITimesheetEntry>
    {
    }
}
