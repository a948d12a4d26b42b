using System;

namespace Cloud
{
    /// <summary>
    /// Sends a player's feedback to the server. The reply comes later, on one of the callbacks.
    /// </summary>
    public class CloudFeedbackRequest
    {
        [Serializable]
        public class FeedbackInfo
        {
            public string Email;
            public string Feedback;
            public int Rating;
            public string OS;
            public string OSVersion;
            public string Device;
            public string DeviceVersion;
            public long TimeStamp;
            public string PackageName;
            public string ProjectName;
            public string Country;
        }

        public FeedbackInfo data;

        public void sendRequest(Action<CloudResponse> onSuccess, Action<CloudError> onError)
        {
            CloudController.Instance.Send("/feedback", data, onSuccess, onError);
        }
    }
}
