namespace VALNEVIK.Huxley.Utilities.Context
{
    /// <summary>Helpers on record ids.</summary>
    public static class IdExtensions
    {
        /// <summary>An id that was never stored (0 or less) belongs to a new item.</summary>
        public static bool IsNew(this int id)
        {
            return id <= 0;
        }

        /// <summary>
        /// An id that is not set, or not yet given by the database.
        /// </summary>
        public static bool IsNew(this int? id)
        {
            return !id.HasValue || id.Value <= 0;
        }
    }
}
