/*
 * Wraps HTTP GET, POST, PUT and DELETE calls to the back end so that every request goes out with a
 * JSON Accept header and an Authorization header. Each public method builds a fresh HttpClient
 * through CreateHttpClient. That method takes the token from the caller first, then from the
 * stored AuthToken preference, then from refresh_token.token_ref(). The GET and both POST methods
 * wrap a successful response body, unparsed, in a ReturnMessage marked "SUCCESS" and return null
 * on any non-success status. PutAsync instead deserializes the reply into the type it sent.
 * HandleResponse runs after each GET, POST and PUT but never throws, so status checks stay with
 * the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.model.common_method;

namespace SELLEREL.Service
{
    public class APIService_Provider: IAPIService_Provider
    {
        /// <summary>
        /// Camel-case, UTC, null-skipping settings with enums written as strings; in this class
        /// only PutAsync uses them, to read the reply.
        /// </summary>
        readonly JsonSerializerSettings _serializerSettings;
        /// <summary>
        /// Supplies a token through token_ref() when neither the caller nor the stored preference
        /// has one.
        /// </summary>
        readonly refresh_token r = new refresh_token();

        public APIService_Provider()
        {
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore
            };
            _serializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        //Common Method
        public async Task<ReturnMessage> GetAsync(string uri)
        {
            // Returns null rather than throwing when the status is not successful, so callers must
            // test for null before reading Status or ReturnData.
            ReturnMessage ret_mess = new ReturnMessage();
            // An empty token makes CreateHttpClient fall back to the stored or refreshed token.
            var httpClient = CreateHttpClient(string.Empty);
            HttpResponseMessage response = await httpClient.GetAsync(uri);
            await HandleResponse(response);

            string serialized = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                ret_mess.Status = "SUCCESS";
                // ReturnData holds the raw response text; any parsing is left to the caller.
                ret_mess.ReturnData = await response.Content.ReadAsStringAsync();
            }
            else
                return null;

            return ret_mess;
        }

        //Post with return object
        public async Task<ReturnMessage> PostAsync<TResponse, TRequest>(string uri, TRequest data)
        {

            ReturnMessage ret_mess = new ReturnMessage();
            HttpClient httpClient = CreateHttpClient(string.Empty);
            // The request body is serialized without _serializerSettings.
            string json = JsonConvert.SerializeObject(data);
            StringContent dataa = new StringContent(json);
            // StringContent defaults to text/plain, so the content type is replaced to make the
            // server read the body as JSON.
            dataa.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage response = await httpClient.PostAsync(uri, dataa);

            await HandleResponse(response);

            if (response.IsSuccessStatusCode)
            {
                ret_mess.Status = "SUCCESS";

                ret_mess.ReturnData = await response.Content.ReadAsStringAsync();
            }
            else
                return null;

            return ret_mess;
        }

        /// <summary>
        /// Sends data as JSON and reads the reply back into the same type TResult. A non-success
        /// status yields default(TResult), which is null for reference types. A non-empty header
        /// argument adds a header of that name.
        /// </summary>
        public async Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "", string header = "")
        {
            var httpClient = CreateHttpClient(token);

            if (!string.IsNullOrEmpty(header))
            {
                AddHeaderParameter(httpClient, header);
            }

            var content = new StringContent(JsonConvert.SerializeObject(data));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await httpClient.PutAsync(uri, content);

            await HandleResponse(response);
            if (!response.IsSuccessStatusCode)
                return default(TResult);
            string serialized = await response.Content.ReadAsStringAsync();

            // Deserialization runs on the thread pool through Task.Run.
            return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));
        }


        /// <summary>
        /// Posts the pairs as a form-urlencoded body and returns a ReturnMessage, or null on
        /// failure, just as GetAsync does.
        /// </summary>
        public async Task<ReturnMessage> PostAsync(string uri, Dictionary<string, string> dictionary_obj)
        {
            ReturnMessage ret_mess = new ReturnMessage();
            var httpClient = CreateHttpClient(string.Empty);
            var dictionay_object = new Dictionary<string, string>();


            if (dictionary_obj != null)
            {
                dictionay_object = dictionary_obj;
            }
            else {
                // A null dictionary is replaced by one pair with an empty key and an empty value,
                // so a form body with a single empty field is still sent.
                dictionay_object.Add("","");
            }

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await httpClient.PostAsync(uri, new FormUrlEncodedContent(dictionay_object));
            await HandleResponse(response);

            if (response.IsSuccessStatusCode)
            {
                ret_mess.Status = "SUCCESS";
                ret_mess.ReturnData = await response.Content.ReadAsStringAsync();
            }
            else
                return null;

            return ret_mess;
        }


        /// <summary>
        /// Only exceptions from the send reach the caller; the response status is not inspected.
        /// </summary>
        public async Task DeleteAsync(string uri, string token = "")
        {
            var httpClient = CreateHttpClient(token);
            await httpClient.DeleteAsync(uri);
        }

        private HttpClient CreateHttpClient(string token = "")

        {
            // Token precedence is the argument, then SharedPreferences.AuthToken, then
            // r.token_ref(), which may refresh the token over the network.
            if (string.IsNullOrEmpty(token))
            {
                token = SharedPreferences.AuthToken;
            }

            // A new client and handler are created on each call and are not disposed here.
            var httpClient = new HttpClient(new HttpClientHandler());

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(token))
                httpClient.DefaultRequestHeaders.Add("Authorization", token);
            else
                httpClient.DefaultRequestHeaders.Add("Authorization", r.token_ref());
            return httpClient;
        }

        private void AddHeaderParameter(HttpClient httpClient, string parameter)
        {
            if (httpClient == null)
                return;

            if (string.IsNullOrEmpty(parameter))
                return;

            // The named header gets a freshly generated GUID as its value, so each PutAsync call
            // sends a different one.
            httpClient.DefaultRequestHeaders.Add(parameter, Guid.NewGuid().ToString());
        }

        private void AddBasicAuthenticationHeader(HttpClient httpClient, string clientId, string clientSecret)
        {
            if (httpClient == null)
                return;

            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
                return;

            // AuthenticationHeaderValue takes the scheme first and the parameter second, so
            // clientId becomes the scheme and clientSecret its value; if either is blank, nothing
            // is set.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(clientId, clientSecret);
        }

        private async Task HandleResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // On failure the body is read into a local and then dropped, so nothing reaches
                // the caller.
                var content = await response.Content.ReadAsStringAsync();
            }
        }

    }
}
