namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// The login session has expired or no longer exists.
    /// </summary>
    public class HuxleySessionTimeoutException : HuxleyApplicationException
    {
        public HuxleySessionTimeoutException()
            : base(ExceptionCodes.SessionTimeout)
        {
        }
    }
}
