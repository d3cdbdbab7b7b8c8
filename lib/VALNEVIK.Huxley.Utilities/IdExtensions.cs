namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>Helpers on record ids.</summary>
    public static class IdExtensions
    {
        /// <summary>An id that was never stored (0 or less) belongs to a new item.</summary>
        public static bool IsNew(this int id)
        {
            return id <= 0;
        }
    }
}
