/*
 * Supplies inventory adjustment events for export. It reads every event from the company file's
 * event service and keeps those whose DateOccurred passes InRange against the first two criteria.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the inventory adjustments dated in [FromDate, ToDate].</summary>
    [RegisterProfiledType(typeof(IInventoryAdjustmentExportService))]
    public class InventoryAdjustmentExportService : ExportServiceBase<IInventoryAdjustmentEvent>, IInventoryAdjustmentExportService
    {
        public InventoryAdjustmentExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<IInventoryAdjustmentEvent> GetRecords(object[] criterias)
        {
            // With fewer than two criteria, every event passes. The Where is lazy, so the date
            // test runs only when the result is enumerated.
            return CompanyFile.Application.CreateService<IInventoryAdjustmentEventService>(CompanyFile).GetAllItems()
                .Where(e => criterias.Length < 2 || InRange(e, "DateOccurred", criterias[0], criterias[1]));
        }
    }
}
