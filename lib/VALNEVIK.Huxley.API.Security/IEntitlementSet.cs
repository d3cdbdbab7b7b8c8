using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Security
{
    /// <summary>
    /// The entitlements a user has.
    /// </summary>
    public interface IEntitlementSet
    {
        bool HasEntitlement(SystemEntitlementId entitlement);
    }
}
