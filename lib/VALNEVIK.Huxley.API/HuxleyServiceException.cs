using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// An error a service raises about the work it was asked to do, with its code.
    /// </summary>
    public class HuxleyServiceException : HuxleyApplicationException
    {
        public HuxleyServiceException(ExceptionCodes code)
            : base(code)
        {
        }

        public HuxleyServiceException(ExceptionCodes code, Exception innerException)
            : base(code, innerException)
        {
        }
    }
}
