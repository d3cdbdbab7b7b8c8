// Stand-in for the maker's online services reached over HTTP (the SME platform gateway). No request leaves the
// process: a feature-status request answers that the feature needs a paid plan (billing answers unpaid); a request
// without a bearer token is refused with 401; every other address answers 404.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VALNEVIK.Huxley.Services.PremiumFeature;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    public class HttpRestClient : IHttpRestClient
    {
        private static readonly Regex FeatureStatusPath =
            new Regex(@"/businesses/(?<business>[^/]+)/Features/Status/(?<feature>[^/?]+)", RegexOptions.IgnoreCase);

        private readonly string _baseUrl;

        public HttpRestClient(string baseUrl, TimeSpan httpTimeout)
        {
            _baseUrl = baseUrl ?? string.Empty;
            Timeout = httpTimeout;
        }

        public TimeSpan Timeout { get; }

        public Task<HttpResponseMessage> Get(string url, Action<StringDictionary> addHeaders = null)
        {
            var headers = new StringDictionary();
            addHeaders?.Invoke(headers);
            return Task.FromResult(Answer(_baseUrl + url, headers));
        }

        public T GetJson<T>(string url)
        {
            return HttpResponseMessageTaskHelper.WaitForResponseAndDeserializeAsJson<T>(Get(url), Timeout);
        }

        private static HttpResponseMessage Answer(string url, StringDictionary headers)
        {
            var match = FeatureStatusPath.Match(url ?? string.Empty);
            if (!match.Success)
            {
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            }
            var authorization = headers["Authorization"];
            if (string.IsNullOrWhiteSpace(authorization) || authorization.Trim() == "Bearer")
            {
                return new HttpResponseMessage(HttpStatusCode.Unauthorized);
            }
            var status = new PlatformFeatureStatus
            {
                Name = Uri.UnescapeDataString(match.Groups["feature"].Value),
                IsRestricted = true,
                CheckStatus = FeatureStatus.RequiresUpgrade,
                LimitStatus = FeatureLimitStatus.NoLimit
            };
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(JsonSerializer.Serialize(status), Encoding.UTF8, "application/json")
            };
        }
    }
}
