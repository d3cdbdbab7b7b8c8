namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// The schema version that this build makes company files with.
    /// </summary>
    public static class DatabaseSchemaVersion
    {
        public const int Current = 1;
    }
}
