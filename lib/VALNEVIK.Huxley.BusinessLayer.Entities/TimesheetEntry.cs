using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// TimesheetEntry
    /// </summary>
    public class TimesheetEntry : EntityBase, ISAPITimesheetEntry
    {
        public ISAPITimesheetEntry Clone()
        {
            return CloneAs<ISAPITimesheetEntry>();
        }
    }
}
