/*
 * Adds a read of the accounting properties within a caller's data session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    public interface ISAPIAccountingPropertiesService : IAccountingPropertiesService
    {
        IAccountingProperties GetAccountingProperties(IDataSession ds);
    }
}
