// Stand-in for the Facebook SDK (Facebook.Unity): init on the next frame, app events written to Player.log, link shares shown and answered as posted.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public sealed class FB
    {
        private static bool initialized;
        private static int posts;

        static FB()
        {
            Engine.Resetting += () =>
            {
                initialized = false;
                posts = 0;
            };
        }

        private FB()
        {
        }

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Engine.Post(() =>
            {
                initialized = true;
                Debug.Log("[Facebook] initialized");
                onInitComplete?.Invoke();
            });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string sum = valueToSum.HasValue ? " valueToSum=" + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            Debug.Log("[Facebook] event " + logEvent + sum + Debug.Pairs(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency + Debug.Pairs(parameters));
        }

        /// <summary>
        /// The device shows the share; the next frame it is answered as posted.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Engine.Notice("facebook share: " + contentURL);
            string postId = "post-" + ++posts;
            Engine.Post(() =>
            {
                Debug.Log("[Facebook] shared " + contentURL + " as " + postId);
                callback?.Invoke(new ShareResult(postId));
            });
        }

        /// <summary>
        /// A share result here never carries an error or a cancellation, while the SDK reports both
        /// when the share fails or the user backs out.
        /// </summary>
        private sealed class ShareResult : IShareResult
        {
            public ShareResult(string postId)
            {
                PostId = postId;
            }

            public string PostId { get; }

            public string Error
            {
                get { return null; }
            }

            public bool Cancelled
            {
                get { return false; }
            }
        }
    }
}
