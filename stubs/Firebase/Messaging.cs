// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): every subscriber is handed the device's token; no message ever arrives.
using System;
using System.Linq;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging
    {
        private static EventHandler<TokenReceivedEventArgs> tokenReceived;

        static FirebaseMessaging()
        {
            Engine.Resetting += () =>
            {
                tokenReceived = null;
                MessageReceived = null;
            };
        }

        private FirebaseMessaging()
        {
        }

        /// <summary>
        /// A handler added here is handed the device's token on the next frame, if it is still
        /// subscribed then.
        /// </summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                Engine.Post(() =>
                {
                    if (tokenReceived == null || !tokenReceived.GetInvocationList().Contains(value))
                    {
                        return;
                    }
                    // The token here is built from the device identifier, so it repeats on every
                    // run, while FCM issues its registration tokens from its servers.
                    string token = "fcm-" + SystemInfo.deviceUniqueIdentifier;
                    Debug.Log("[Firebase] messaging token " + token);
                    value(null, new TokenReceivedEventArgs(token));
                });
            }
            remove
            {
                tokenReceived -= value;
            }
        }

#pragma warning disable 0067, 0414 // no message is ever sent to the stand-in device
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore 0067, 0414
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        internal TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        private MessageReceivedEventArgs()
        {
        }

        public FirebaseMessage Message { get; }
    }

    public sealed class FirebaseMessage
    {
        private FirebaseMessage()
        {
        }

        public string From { get; }
    }
}
