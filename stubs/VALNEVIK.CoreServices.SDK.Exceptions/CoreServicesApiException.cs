// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
using System;
using System.Collections.Generic;

namespace VALNEVIK.CoreServices.SDK.Exceptions
{
    /// <summary>
    /// A call to the core services failed; the details say why, when the services answered.
    /// </summary>
    public class CoreServicesApiException : Exception
    {
        public CoreServicesApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public IEnumerable<CoreServicesApiErrorDetail> ErrorDetails { get; set; }
    }
}
