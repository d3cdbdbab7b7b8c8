/*
 * Supplies timesheet entries for export. They are read in full from the timesheet entry service
 * and narrowed by date and by employee card.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the timesheet entries dated in [FromDate, ToDate] whose employee card has the Identifiers.</summary>
    [RegisterProfiledType(typeof(ITimeSheetExportService))]
    public class TimeSheetExportService : ExportServiceBase<ITimesheetEntry>, ITimeSheetExportService
    {
        public TimeSheetExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<ITimesheetEntry> GetRecords(object[] criterias)
        {
            // With three or more criteria, an entry must pass both tests: its Date in the range of
            // criteria 0 and 1, and its EmployeeId card having the identifiers in criteria 2. With
            // fewer criteria, every entry passes.
            return CompanyFile.Application.CreateService<ITimesheetEntryService>(CompanyFile).GetAllItems()
                .Where(t => criterias.Length < 3 || (InRange(t, "Date", criterias[0], criterias[1]) && CardHasIdentifiers(t, "EmployeeId", criterias[2])));
        }
    }
}
