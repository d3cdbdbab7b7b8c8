using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Job
{
    /// <summary>
    /// The jobs that meet every criterion added.
    /// </summary>
    public class JobQuery : Query<ISAPIJob>
    {
    }
}
