namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The kinds of card. The code names the employee card Employee, PayrollEmployee and WageEmployee: one kind.
    /// </summary>
    public enum CardType
    {
        Customer = 0,
        Employee = 1,
        Government = 2,
        Joint = 3,
        None = 4,
        PayrollEmployee = Employee,
        Personal = 6,
        PersonalInfo = 7,
        Supplier = 8,
        TaxOffice = 9,
        ThisCompany = 10,
        Unknown = 11,
        Vendor = Supplier,
        WageEmployee = Employee
    }
}
