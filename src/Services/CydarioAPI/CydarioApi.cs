/*
 * Posts JSON bodies to paths appended to the configured base URL and returns the deserialized
 * reply, blocking the calling thread on each request. Send logs the request with any top-level
 * access_token masked and also logs the raw response. It turns both transport exceptions and
 * non-success HTTP statuses into ExternalOperationFailedException, the exception type
 * CydarioPaymentProcessor treats as a lost connection.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resto.Front.Api.SelmeLix.Extensions;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.Exceptions;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI
{
    internal class CydarioApi : ICydarioApi
    {
        private HttpClient _httpClient;
        private string _baseUrl;
        
        public CydarioApi(HttpClient httpClient, SettingsService settingsService)
        {
            _httpClient = httpClient;
            _baseUrl = settingsService.BaseUrl;
            // The timeout is set in whole seconds from settings; HttpClient accepts a Timeout
            // change only before its first request, so the injected client must not have been used
            // yet.
            _httpClient.Timeout = TimeSpan.FromSeconds(settingsService.Timeout);
        }

        public GuestInfoResult CheckGuest(GuestInfoRequest request)
        {
            return Post<GuestInfoRequest, GuestInfoResult>("/check-guest", request);
        }

        public TransactionResult SendTransaction(TransactionRequest request)
        {
            return Post<TransactionRequest, TransactionResult>("/send-transaction", request);
        }

        private TResponse Post<TRequest, TResponse>(string path, TRequest request)
            where TResponse : class
        {
            PluginContext.Log.StartMethod(nameof(Post));
            var result = Send<TRequest, TResponse>(path, HttpMethod.Post, request);
            PluginContext.Log.FinishMethod(nameof(Post));
            return result;
        }

        private TResponse Send<TRequest, TResponse>(string path, HttpMethod method, TRequest request)
            where TResponse : class
        {
            PluginContext.Log.StartMethod(nameof(Send));

            // Plain concatenation: a BaseUrl ending in a slash yields a double slash before the
            // path.
            var httpRequestMessage = new HttpRequestMessage(method, _baseUrl + path);

            // A null request is sent with no body, and nothing is logged for it.
            if (request != null)
            {
                var requestContent = new StringContent(request.ToJson());
                requestContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                httpRequestMessage.Content = requestContent;

                PluginContext.Log.DebugInfo("Request", HideAccessToken(request.ToJson()), "Send");
            }

            HttpResponseMessage httpResponseMessage;
            try
            {
                // .Result blocks until the reply arrives; any failure, including the timeout, is
                // logged and rethrown as ExternalOperationFailedException with RequestFailed.
                httpResponseMessage = _httpClient.SendAsync(httpRequestMessage).Result;
            }
            catch (Exception e)
            {
                PluginContext.Log.ErrorFormat("Request failed", e);
                throw new ExternalOperationFailedException(Resources.Language.RequestFailed);
            }

            // The body is read before the status check so that error responses are logged too.
            string stringResponse = httpResponseMessage.Content.ReadAsStringAsync().Result;
            PluginContext.Log.DebugInfo("Response", stringResponse, "Send");

            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                PluginContext.Log.DebugError(stringResponse);
                throw new ExternalOperationFailedException(Resources.Language.UnsuccessStatusCode);
            }

            // An empty body returns null rather than an object.
            var result = default(TResponse);
            if (!string.IsNullOrEmpty(stringResponse))
            {
                result = stringResponse.TryDeserialize<TResponse>();
            }

            PluginContext.Log.FinishMethod(nameof(Send));
            return result;

        }

        /// <summary>
        /// Only a top-level access_token is masked; if parsing throws JsonReaderException the log
        /// entry is an empty string instead of the raw JSON.
        /// </summary>
        private static string HideAccessToken(string json)
        {
            try
            {
                var jsonObject = JObject.Parse(json);
                if (jsonObject.Property("access_token") != null)
                {
                    jsonObject["access_token"] = "***";
                }

                return jsonObject.ToString(Formatting.None);
            }
            catch (JsonReaderException)
            {
                return string.Empty;
            }
        }
    }
}
