namespace VALNEVIK.Huxley.API.Security.Licensing
{
    public static class ReadOnlyStatusExtensions
    {
        /// <summary>A file with any read-only reason set may only be read.</summary>
        public static bool IsReadOnly(this ReadOnlyStatus status)
        {
            return status != ReadOnlyStatus.None;
        }
    }
}
