using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIReferralSource : IReferralSource, ICloneable<ISAPIReferralSource>
    {
        /// <summary>The description as it was read from the company file.</summary>
        TrackingReference<string> TrackedDescription { get; }
    }
}
