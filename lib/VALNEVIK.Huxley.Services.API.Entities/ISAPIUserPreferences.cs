/*
 * Service-side user preferences, stored as an aggregate root, cloneable, and exposing IsNew.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIUserPreferences : IUserPreferences, IAggregateRoot, ICloneable<ISAPIUserPreferences>
    {
        bool IsNew { get; }
    }
}
