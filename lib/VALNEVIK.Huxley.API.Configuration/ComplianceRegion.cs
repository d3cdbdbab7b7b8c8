namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The country whose tax and payroll rules a company file follows.
    /// </summary>
    public enum ComplianceRegion
    {
        Undefined = 0,
        All, AllRegion, AllRegions, Any, ANY, Default, Generic, Global, International, NonSpecific, None,
        NotApplicable, Nothing, Standard, Universal, Unknown, Unspecified, Worldwide,
        AU, Australia, AUSTRALIA, AU_Specific, Australassia, ANZ, APAC, NonUS,
        NZ, NewZealand, Nz, ComplianceRegionNewZealand,
        UnitedStates, USA, UK, DK
    }
}
