using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.PremiumFeature
{
    /// <summary>
    /// States of a capacity limit, in order from unlimited through to exceeded.
    /// </summary>
    public enum FeatureLimitStatus
    {
        /// <summary>
        /// This referencs a feeature limit (e.g. ax_NumTransactions).  This status mmeans that the feature is not limited (thus has unlimited capcity).
        /// </summary>
        NoLimit,

        /// <summary>
        /// This referencs a feeature limit (e.g. ax_NumTransactions).  This status means that the limit is not exceeded and is not near the limit.
        /// </summary>
        BelowLimit,

        /// <summary>
        /// This referencs a feeature limit (e.g. ax_NumTransactions).  This status means that the limit is not exceeded but is near the limit.        
        /// </summary>
        NearLimit,

        /// <summary>
        /// This referencs a feeature limit (e.g. ax_NumTransactions).  This status means that the feature limit has exactly been met (i.e. N = ax_NumTransactions where N==100).
        /// </summary>
        AtLimit,

        /// <summary>
        /// This referencs a feeature limit (e.g. ax_NumTransactions).  This status means that the feature limit has been exceeded (i.e. N > ax_NumTransactions where N==101).
        /// </summary>
        OverLimit
    }

    /// <summary>
    /// Availability of a feature on the current plan. Unknown means the status could not be
    /// determined.
    /// </summary>
    public enum FeatureStatus
    {
        /// <summary>
        /// Referencing a feature (e.g. UseTimeBilling).  Feature status is unknown, either becasue a server could not be reached, or the request to SME Platform did not involve a specific user identity.
        /// </summary>
        Unknown,

        /// <summary>
        /// Referencing a feature (e.g. UseTimeBilling).  The feature is known to be not available on the current plan being used.  Use the Limit/Status for more information on why this feature is not available.
        /// </summary>
        NotAvailable,

        /// <summary>
        /// Referencing a feature (e.g. UseTimeBilling).  The feature is available for use on the current plan being used is. 
        /// </summary>
        Ok,

        /// <summary>
        /// Referencing a feature (e.g. UseTimeBilling).  The feature is not available, and upgrading to a a plan offering the feature would make it available.
        /// </summary>
        RequiresUpgrade,
    }

    public interface IPremiumFeatureService
    {
        /// <summary>
        /// featureName names a feature such as UseTimeBilling.
        /// </summary>
        PlatformFeatureStatus GetFeatureStatus(ICompanyFile companyFile, string featureName);
    }
}
