/*
 * Logs Firebase Cloud Messaging registration tokens and incoming message senders. Start subscribes
 * to both events only when the stored IsAllowNotification preference is positive. OnDestroy always
 * unsubscribes.
 */
using Firebase.Messaging;
using UnityEngine;

namespace MisaVan {
    public class FirebaseNotification : MonoBehaviour {

        // Use this for initialization
        public void Start () {
            // GetInt returns 0 for a missing key, so a player who never stored the preference gets
            // no handlers.
            if (PlayerPrefs.GetInt("IsAllowNotification") > 0) {
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                FirebaseMessaging.MessageReceived += OnMessageReceived;
            }
        }

        private void OnDestroy () {
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
        }

        public void OnTokenReceived (object sender, TokenReceivedEventArgs token) {
            Debug.Log ("Received Registration Token: " + token.Token);
        }

        public void OnMessageReceived (object sender, MessageReceivedEventArgs e) {
            Debug.Log ("Received a new message from: " + e.Message.From);
        }
    }
}
