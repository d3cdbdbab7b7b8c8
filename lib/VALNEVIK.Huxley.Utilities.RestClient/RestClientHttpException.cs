using System;
using System.Net;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    /// <summary>
    /// A REST call answered with a status other than success.
    /// </summary>
    public class RestClientHttpException : Exception
    {
        public RestClientHttpException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}
