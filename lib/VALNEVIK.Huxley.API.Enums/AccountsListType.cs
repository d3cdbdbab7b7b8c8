namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The chart of accounts that a new company file starts from (the id of an accounts list in the
    /// new-database data).
    /// </summary>
    public enum AccountsListType
    {
        FullGlobal = 1,
        FullUs = 2,
        FullCanada = 3,
        SimpleUs = 4,
        SimpleCanada = 5,
        FullNz = 6
    }
}
