using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public class EmployeePaymentTemplateRepository : RepositoryBase<EmployeePaymentTemplate, ISAPIEmployeePaymentTemplate>, IEmployeePaymentTemplateRepository
    {
        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByPayRun(IUnitOfWork uow, int payRunId)
        {
            return Table(uow).Where(t => t.PayRunId == payRunId).ToList();
        }

        /// <summary>
        /// The templates given become the active ones of their pay runs; the other templates of those pay runs
        /// become inactive.
        /// </summary>
        public void UpdateActiveEmployeePaymentTemplates(IUnitOfWork uow, int[] activeTemplateIds)
        {
            var payRunIds = Table(uow).Where(t => activeTemplateIds.Contains(t.RecordID)).Select(t => t.PayRunId).Distinct().ToList();
            foreach (var template in Table(uow).Where(t => payRunIds.Contains(t.PayRunId)).ToList())
            {
                template.IsActive = activeTemplateIds.Contains(template.RecordID);
            }
            uow.SubmitChanges();
        }
    }
}
