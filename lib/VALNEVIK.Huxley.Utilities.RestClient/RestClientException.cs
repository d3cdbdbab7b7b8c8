using System;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    /// <summary>
    /// A REST call that could not be made or answered.
    /// </summary>
    public class RestClientException : Exception
    {
        public RestClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
