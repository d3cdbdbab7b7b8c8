using System;

namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// A call to the core services (user invitations) failed.
    /// </summary>
    public class HuxleyCoreServicesApiException : HuxleyApplicationException
    {
        public HuxleyCoreServicesApiException(ExceptionCodes code, Exception innerException)
            : base(code, innerException)
        {
        }
    }
}
