/*
 * Supplies ExportServiceBase with every account budget, and the base class turns them into the
 * delimited file.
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
    /// <summary>Exports the account budgets.</summary>
    [RegisterProfiledType(typeof(IAccountBudgetExportService))]
    public class AccountBudgetExportService : ExportServiceBase<IAccountBudget>, IAccountBudgetExportService
    {
        public AccountBudgetExportService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// The criteria array is never read, so the export holds all budgets, in the order the
        /// account budget service returns them.
        /// </summary>
        protected override IEnumerable<IAccountBudget> GetRecords(object[] criterias)
        {
            return CompanyFile.Application.CreateService<IAccountBudgetService>(CompanyFile).GetAllItems();
        }
    }
}
