namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Whether an application can use a company file, with the feature sets of both.
    /// </summary>
    public class CompanyFileUsabilityInfo
    {
        public CompanyFileUsabilityInfo(bool isUsable, long applicationFeatureSetMask, long companyFileFeatureSetMask)
        {
            IsUsable = isUsable;
            ApplicationFeatureSetMask = applicationFeatureSetMask;
            CompanyFileFeatureSetMask = companyFileFeatureSetMask;
        }

        public bool IsUsable { get; }

        public long ApplicationFeatureSetMask { get; }

        public long CompanyFileFeatureSetMask { get; }
    }
}
