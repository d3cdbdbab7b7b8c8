using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIShippingMethod : IShippingMethod, ICloneable<ISAPIShippingMethod>
    {
        /// <summary>The description as it was read from the company file.</summary>
        TrackingReference<string> TrackedDescription { get; }
    }
}
