namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The product a company file was made for. The numbers name the new-database data folders (AU10, AU20).
    /// </summary>
    public enum ProductCode
    {
        Undefined = 0,
        All, Any, ANY, WildCard, VALNEVIK_ANY, None, Unknown, Unspecified, Generic, Framework, CommonComponents,
        Basic = 10,
        Huxley = 20,
        Standard, Plus, Platinum, Enterprise, Corporate, Company, Normal, Accounting, AccountRight, AR, ARPro,
        AccountantEdition, AccOutcome, ASB, ATO, Automation, BankingPremier, Bus, BusinessPro, CheckwritePro,
        ClientLite, CompleteOnline, Firestarter, FullSuite, Global, GlobalPayroll, OurPracticeManagement, Payroll,
        PayrollAuPayg, Valnevik, VALNEVIKBusinessProduct, VALNEVIKEssentialsSmallBusiness, WebPaySubscription
    }
}
