namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The type of a company property's value.
    /// </summary>
    public enum CompanyPropertyType
    {
        String = 0,
        Boolean = 1,
        Integer = 2,
        Decimal = 3,
        DateTime = 4
    }
}
