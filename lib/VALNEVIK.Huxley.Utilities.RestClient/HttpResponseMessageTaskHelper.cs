using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    public static class HttpResponseMessageTaskHelper
    {
        /// <summary>
        /// Waits for the reply (at most timeout), throws RestClientHttpException on a failed status, and reads the
        /// body as JSON.
        /// </summary>
        public static T WaitForResponseAndDeserializeAsJson<T>(Task<HttpResponseMessage> responseTask, TimeSpan timeout)
        {
            if (!responseTask.Wait(timeout))
            {
                throw new TimeoutException("No reply within " + timeout);
            }
            var response = responseTask.Result;
            var body = response.Content == null ? null : response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new RestClientHttpException(response.StatusCode, body ?? response.ReasonPhrase);
            }
            return JsonSerializer.Deserialize<T>(body, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
    }
}
