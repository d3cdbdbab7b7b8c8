using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public interface ITimesheetEntry : IAggregateRoot
    {
        int Id { get; }
    }
}
