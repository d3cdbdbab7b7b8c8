using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EmployeePaymentTemplate
    /// </summary>
    public interface IEmployeePaymentTemplateRepository : IRepository<ISAPIEmployeePaymentTemplate>
    {
        IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByPayRun(IUnitOfWork uow, int payRunId);

        void UpdateActiveEmployeePaymentTemplates(IUnitOfWork uow, int[] activeTemplateIds);
    }
}
