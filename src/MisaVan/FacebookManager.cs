/*
 * Shares the game's Google Play page through the Facebook SDK, building the URL from the running
 * app's identifier, and logs the outcome when the SDK calls back.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace MisaVan
{
    /// <summary>
    /// Shares the game's store page on Facebook.
    /// </summary>
    public class FacebookManager : Singleton<FacebookManager>
    {
        public void ShareFacebook()
        {
            FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=" + Application.identifier), callback: HandleShareResult);
        }

        private void HandleShareResult(IShareResult result)
        {
            // A cancelled share is logged as a failure too, possibly with an empty Error.
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Share Facebook failed: " + result.Error);
            }
            else
            {
                Debug.Log("Share Facebook posted: " + result.PostId);
            }
        }
    }
}
