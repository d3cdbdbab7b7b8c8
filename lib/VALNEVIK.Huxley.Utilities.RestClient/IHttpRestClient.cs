using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Threading.Tasks;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    public interface IHttpRestClient
    {
        /// <summary>
        /// Sends a GET request; addHeaders fills in the request headers.
        /// </summary>
        Task<HttpResponseMessage> Get(string url, Action<StringDictionary> addHeaders = null);

        /// <summary>
        /// Sends a GET request and reads the JSON reply as a T; throws RestClientHttpException on a failed status.
        /// </summary>
        T GetJson<T>(string url);
    }
}
