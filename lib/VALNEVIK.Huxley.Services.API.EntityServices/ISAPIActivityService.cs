using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIActivityService : IActivityService
    {
        bool IsTaxCodeReferenced(IDataSession ds, int taxCodeId);

        bool IsAccountReferenced(IDataSession ds, int accountId);
    }
}
