using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over the employee pays.</summary>
    public class EmployeePaymentEventQuery : Query<ISAPIEmployeePaymentEvent>
    {
    }
}
