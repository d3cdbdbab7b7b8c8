using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.ServiceModel.Helpers
{
    /// <summary>
    /// Makes login sessions that live only in memory (not written to the company file).
    /// </summary>
    public interface IInMemoryLoginSessionBuilder
    {
        ILoginSession CreateInMemoryLoginSession(ISAPIUser user);
    }
}
