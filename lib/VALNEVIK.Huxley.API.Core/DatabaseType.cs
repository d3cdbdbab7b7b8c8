namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The engine that a company file's database runs on.
    /// </summary>
    public enum DatabaseType
    {
        SqlCe,
        SqlServer,
        SqlExpressLocalDb
    }
}
