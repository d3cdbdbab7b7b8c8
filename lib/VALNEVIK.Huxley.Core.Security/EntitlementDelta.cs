using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Core.Security
{
    /// <summary>
    /// How a set of entitlements differs from the defaults: the entitlements added (or changed) and the system
    /// entitlements taken away.
    /// </summary>
    public class EntitlementDelta
    {
        public IEntitlement[] Adds { get; set; } = new IEntitlement[0];

        public int[] Removes { get; set; } = new int[0];
    }
}
