using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPICompanyPreferences : IIntCompanyPreferences, IAggregateRoot, ICloneable<ISAPICompanyPreferences>
    {
        bool IsNew { get; }
    }
}
