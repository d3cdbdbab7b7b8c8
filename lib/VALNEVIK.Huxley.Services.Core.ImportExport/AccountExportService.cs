/*
 * Supplies ExportServiceBase with every account the account service returns, for it to write out
 * line by line.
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
    /// <summary>Exports the accounts (the balance date and 13th-period option of the criteria select no records).</summary>
    [RegisterProfiledType(typeof(IAccountExportService))]
    public class AccountExportService : ExportServiceBase<IAccount>, IAccountExportService
    {
        public AccountExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Nothing in the criteria array is read here, so no balance date or period option that is
        /// passed in changes which accounts are written.
        /// </summary>
        protected override IEnumerable<IAccount> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IAccountService>(CompanyFile).GetAllItems();
        }
    }
}
