namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The entitlements that the product itself defines.
    /// </summary>
    public enum SystemEntitlementId
    {
        AllowChangePreviousFinancialYear = 1,
        UserAccess = 2
    }
}
