/*
 * Supplies every item in the company file for export, read through the item service that the
 * application creates for this company file.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>Exports the items.</summary>
    [RegisterProfiledType(typeof(IItemExportService))]
    public class ItemExportService : ExportServiceBase<IItem>, IItemExportService
    {
        public ItemExportService(ICompanyFile cf) : base(cf)
        {
        }

        protected override IEnumerable<IItem> GetRecords(object[] criterias)
        {
            // The criteria are ignored, so an export always covers the whole item list,
            // unfiltered.
            return CompanyFile.Application.CreateService<IItemService>(CompanyFile).GetAllItems();
        }
    }
}
