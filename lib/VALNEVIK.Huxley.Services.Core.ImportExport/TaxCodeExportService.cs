/*
 * Supplies tax codes for export, split into consolidated codes and all others. IsConsolidated, set
 * before the export runs, decides which half of the tax code service's list comes back.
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
    /// <summary>Exports the consolidated tax codes, or the others.</summary>
    [RegisterProfiledType(typeof(ITaxCodeExportService))]
    public class TaxCodeExportService : ExportServiceBase<ITaxCode>, ITaxCodeExportService
    {
        public TaxCodeExportService(ICompanyFile cf) : base(cf)
        {
        }

        public bool IsConsolidated { get; set; }

        protected override IEnumerable<ITaxCode> GetRecords(object[] criterias)
        {
            // True keeps codes of type Consolidated and false keeps every other type. The criteria
            // play no part.
            return CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetAllItems()
                .Where(c => (c.CodeType == TaxCodeType.Consolidated) == IsConsolidated);
        }
    }
}
