namespace VALNEVIK.Huxley.API.Security
{
    /// <summary>
    /// What the logged-in user is entitled to do.
    /// </summary>
    public interface IUserEntitlements
    {
        IEntitlementSet Entitlements { get; }
    }
}
