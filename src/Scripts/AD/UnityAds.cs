/*
 * Initializes Unity Ads when the platform supports it and shows rewarded ads for a placement,
 * exposing a static instance. A shown ad reports back through HandleShowResult, which sets
 * isFinished only when the ad was watched to the end, so other code can poll that flag.
 * ShowRewardedAd shows nothing if the placement is not ready, while the ShowAD coroutine instead
 * polls readiness every 0.1 seconds before showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds instance;
    public bool isFinished = false;

    private void Awake()
    {
        instance = this;
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }  
    }

    public void ShowRewardedAd(string PlaceMent)
    {
        if (Advertisement.IsReady(PlaceMent))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(PlaceMent, options);
        }
    }

    IEnumerator ShowAD(string PlaceMent)
    {
        bool isShow = false;
        while(isShow == false)
        {
            if(Advertisement.IsReady(PlaceMent))
            {
                isShow = true;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(PlaceMent, options);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // isFinished is only ever set to true here, so it stays true after the first
                // completed ad.
                isFinished = true;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
