/*
 * Sends blocking HTTP requests to the selected server set and turns their JSON answers into client
 * models. Each Post method builds and sends its request through Send, parses the text with
 * ReturnDataModel, and passes the model, or null, to the given IReturnCommunication before
 * returning.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Template.Helpers;

namespace Template.Client
{
    /// <summary>
    /// HTTP calls to the selected server set; each hands its answer, or null when it fails, to the state
    /// </summary>
    public class OAuthCalls
    {
        /// <summary>
        /// One client is shared by every instance; a request running longer than five seconds is
        /// cancelled and reported as a failure.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        private CommManager.Settings settings;

        [Inject]
        public OAuthCalls(CommManager.Settings settings)
        {
            this.settings = settings;
        }

        public void PostUserDataJsonAttempt(RootUserSaveJson rootUserSaveJson, string callName, IReturnCommunication returnCommunication, string accessToken)
        {
            returnCommunication.GetUserDataJson(ReturnDataModel<UserDataJson>(Send(callName, accessToken, rootUserSaveJson)));
        }

        public void PostProgressDataAttempt(string callName, IReturnCommunication returnCommunication, string accessToken, RootProgressData rootProgressData)
        {
            returnCommunication.GetProgressDataResult(ReturnDataModel<ProgressData>(Send(callName, accessToken, rootProgressData)));
        }

        /// <summary>
        /// Gets (no body) or posts the body as json to the call's path; returns the answer text, or null on failure
        /// </summary>
        public string Send(string callName, string accessToken, object body)
        {
            // A null body selects GET and any other body POST. The path is the server url, a slash
            // and the call name, so url "base" with "ping" gives "base/ping".
            HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, settings.ReturnSelectedServerSet().url + "/" + callName);

            // A null or empty token sends no Authorization header.
            if (!accessToken.IsNullOrEmpty()) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = httpClient.Send(request);

                // A non-success status gives null, as do the two exception kinds caught below;
                // other exceptions propagate to the caller.
                return response.IsSuccessStatusCode ? new StreamReader(response.Content.ReadAsStream()).ReadToEnd() : null;
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is OperationCanceledException)
            {
                if (settings.debugOn) Debug.LogWarning(callName + " failed: " + exception.Message);
                return null;
            }
        }

        private T ReturnDataModel<T>(string jsonText) where T : class, new()
        {
            // Null text and text that is not valid JSON both yield null, so callers see a single
            // failure value.
            return jsonText == null ? null : Tools.LoadDataModelFromJsonText(new T(), jsonText);
        }
    }
}
