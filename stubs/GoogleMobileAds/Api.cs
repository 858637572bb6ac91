// Stand-in for Google Mobile Ads (not the real SDK): logs the banner instead of showing it.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }

    public enum AdPosition { Top }

    public class AdRequest
    {
        public List<string> TestDevices = new List<string>();

        public class Builder
        {
            AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.TestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class BannerView
    {
        public static BannerView Last;
        public string AdUnitId;
        public AdSize Size;
        public AdPosition Position;
        public AdRequest Request;
        public bool Shown;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = size;
            Position = position;
            Last = this;
        }

        /// <summary>
        /// Nothing is fetched in this stub: LoadAd only keeps the request and logs it, unlike the
        /// SDK, which requests an ad over the network.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Request = request;
            Debug.Log("AdMob: banner " + AdUnitId + " loaded");
        }

        public void Show()
        {
            Shown = true;
            Debug.Log("AdMob: banner shown at " + Position);
        }

        public static void Reset()
        {
            Last = null;
        }
    }
}
