/*
 * Reads the payroll settings record of the company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The payroll settings of a company file: one record at most.
    /// </summary>
    public class PayrollSettingsRepository : RepositoryBase<PayrollSettings, ISAPIPayrollSettings>, IPayrollSettingsRepository
    {
        public IPayrollSettings GetPayrollSettings(IUnitOfWork uow)
        {
            // Ordering by RecordID makes the lowest id win if more than one row exists; null when
            // there is none.
            return Table(uow).OrderBy(s => s.RecordID).FirstOrDefault();
        }
    }
}
