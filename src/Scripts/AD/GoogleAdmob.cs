/*
 * Creates a top smart banner from the Android ad unit ID when the object wakes, loads it with a
 * request that marks test devices, and shows it in Start.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAdmob : MonoBehaviour
{
    public string adUnitId_Android;
    public string adUnitId_IOS;

    [HideInInspector]
    public string adUnitId;

    private BannerView mBannerView;

    private string SEE_YOUR_LOGCAT_TO_GET_YOUR_DEVICE_ID = "디바이스 ID";
    void Awake()
    {
        adUnitId = adUnitId_Android;
        mBannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(SEE_YOUR_LOGCAT_TO_GET_YOUR_DEVICE_ID)
            .Build();
        mBannerView.LoadAd(request);  //Banner
    }
    private void Start()
    {
        // Show runs in Start, after Awake has created mBannerView.
        mBannerView.Show();
    }
}
