using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPICompanyPreferences : IIntCompanyPreferences, IAggregateRoot, ICloneable<ISAPICompanyPreferences>
    {
        bool IsNew { get; }

        /// <summary>The preferences as they were read (before the changes being saved).</summary>
        TrackingReference<ISAPICompanyPreferences> TrackCompanyPreferences { get; }
    }
}
