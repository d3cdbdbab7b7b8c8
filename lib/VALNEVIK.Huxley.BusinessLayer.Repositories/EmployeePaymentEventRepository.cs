using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class EmployeePaymentEventRepository : BusinessEventRepositoryBase<EmployeePaymentEvent, ISAPIEmployeePaymentEvent>, IEmployeePaymentEventRepository
    {
    }
}
