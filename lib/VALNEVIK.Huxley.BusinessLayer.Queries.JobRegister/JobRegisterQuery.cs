using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobRegister
{
    /// <summary>
    /// The job registers that meet every criterion added.
    /// </summary>
    public class JobRegisterQuery : Query<ISAPIJobRegister>
    {
    }
}
