namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The entitlements a role can grant that the services check by number.</summary>
    public enum SystemEntitlements
    {
        AllowChangePreviousFinancialYear = 1
    }
}
