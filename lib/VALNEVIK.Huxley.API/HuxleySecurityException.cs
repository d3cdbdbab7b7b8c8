using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// A user was refused: unknown, inactive, or with the wrong password.
    /// </summary>
    public class HuxleySecurityException : HuxleyApplicationException
    {
        public HuxleySecurityException(ExceptionCodes code)
            : base(code)
        {
        }

        public HuxleySecurityException(ExceptionCodes code, string message)
            : base(code, message)
        {
        }

        public HuxleySecurityException(ExceptionCodes code, Exception innerException)
            : base(code, innerException)
        {
        }
    }
}
