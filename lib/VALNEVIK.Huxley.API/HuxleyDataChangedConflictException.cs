namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// The data changed since it was read, so the change was not written.
    /// </summary>
    public class HuxleyDataChangedConflictException : HuxleyApplicationException
    {
        public HuxleyDataChangedConflictException(string message)
            : base(ExceptionCodes.DataChangedConflict, message)
        {
        }
    }
}
