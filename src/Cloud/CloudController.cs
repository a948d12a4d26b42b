using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Cloud
{
    /// <summary>
    /// Talks to the game's server: requests go out as JSON with the access token, and the answer
    /// comes back through CloudResponse. A request made before there is a token first gets one.
    /// </summary>
    public class CloudController : MonoBehaviour
    {
        /// <summary>
        /// The server's address, a setting of the build (the player takes it from --cloud).
        /// </summary>
        public static string ServerUrl = string.Empty;

        private static CloudController instance;
        private string accessToken = string.Empty;
        private bool isRefreshing;

        public static CloudController Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("CloudController");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<CloudController>();
                }
                return instance;
            }
        }

        public static T getRequest<T>() where T : new()
        {
            return new T();
        }

        /// <summary>
        /// Asks the server for a new access token, used by the requests made after it arrives.
        /// </summary>
        public void AccessTokenRefresh()
        {
            if (!isRefreshing)
            {
                isRefreshing = true;
                StartCoroutine(RefreshToken());
            }
        }

        private IEnumerator RefreshToken()
        {
            WWW www = new WWW(ServerUrl + "/token", Encoding.UTF8.GetBytes("{}"), new Dictionary<string, string>());
            yield return www;
            isRefreshing = false;
            string token = string.IsNullOrEmpty(www.error) ? GenericsJSONParser.JsonDecode(www.text).parseJsonString("accessToken") : null;
            if (!string.IsNullOrEmpty(token))
            {
                accessToken = token;
            }
            else
            {
                MDebug.LogRed("[Cloud] Cannot get access token: " + www.error);
            }
        }

        internal void Send(string path, object data, Action<CloudResponse> onSuccess, Action<CloudError> onError)
        {
            StartCoroutine(SendRequest(path, data, onSuccess, onError));
        }

        private IEnumerator SendRequest(string path, object data, Action<CloudResponse> onSuccess, Action<CloudError> onError)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                AccessTokenRefresh();
            }
            while (isRefreshing)
            {
                yield return null;
            }
            string body = JsonSerializer.Serialize(new Dictionary<string, object> { { "data", data } }, new JsonSerializerOptions { IncludeFields = true });
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Authorization", "Bearer " + accessToken } };
            WWW www = new WWW(ServerUrl + path, Encoding.UTF8.GetBytes(body), headers);
            yield return www;
            CloudResponse response = CloudResponse.build(www);
            if (string.IsNullOrEmpty(www.error) && response.responseErrorMessage == null)
            {
                onSuccess(response);
            }
            else
            {
                MDebug.LogRed("[Cloud] " + path + " failed: " + (www.error ?? response.responseErrorMessage.message));
                onError(new CloudError());
            }
        }
    }
}
