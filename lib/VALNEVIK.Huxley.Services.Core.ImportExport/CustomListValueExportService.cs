/*
 * Supplies ExportServiceBase with all the values of the custom lists, which it writes as delimited
 * lines.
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
    /// <summary>Exports the values of the custom lists.</summary>
    [RegisterProfiledType(typeof(ICustomListValueExportService))]
    public class CustomListValueExportService : ExportServiceBase<ICustomListValue>, ICustomListValueExportService
    {
        public CustomListValueExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// No criterion is read, so every value the custom list value service returns is exported,
        /// whatever criteria the caller sends.
        /// </summary>
        protected override IEnumerable<ICustomListValue> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<ICustomListValueService>(CompanyFile).GetAllItems();
        }
    }
}
