namespace VALNEVIK.Huxley.API.Entities
{
    public enum CardType
    {
        Customer,
        Employee,
        Government,
        Joint,
        None,
        PayrollEmployee,
        Personal,
        PersonalInfo,
        Supplier,
        TaxOffice,
        ThisCompany,
        Unknown,
        Vendor,
        WageEmployee
    }
}
