// Stand-in for the ad network: a plain stand-in, not the real service. No ad is fetched: an ad
// is ready one second of game time (Time.time) after it is requested. The interstitial (also used
// by ShowVideoInters) and the reward video are tracked apart. Ads start disabled until EnableAds;
// while disabled no interstitial shows. Everything that happens is logged as "Ads: ...".
using UnityEngine;

public delegate void EventAds();

public class Ads : MonoBehaviour
{
    public static Ads main;

    /// <summary>A reward request sets it; its onLoaded runs only if it is still set a second later.</summary>
    public bool callLoadReward;

    private const float readyDelay = 1f;
    // Time.time grows by 0.02 steps in float; allows for its rounding.
    private const float epsilon = 0.001f;

    private bool adsEnabled;
    private bool interstitialRequested;
    private float interstitialRequestTime;
    private bool rewardRequested;
    private float rewardRequestTime;
    private bool loadPending;
    private float loadCheckTime;
    private EventAds onLoaded;

    /// <summary>What SetEventCancelLoadReward stored (nothing here cancels a load).</summary>
    public EventAds onCancelLoadReward { get; private set; }

    void Awake()
    {
        main = this;
    }

    void Update()
    {
        if (loadPending && Time.time >= loadCheckTime - epsilon)
        {
            loadPending = false;
            if (RewardReady() && callLoadReward)
            {
                Debug.Log("Ads: reward video loaded");
                if (onLoaded != null)
                    onLoaded();
            }
        }
    }

    public void EnableAds()
    {
        adsEnabled = true;
        Debug.Log("Ads: enabled");
    }

    /// <summary>Also drops a requested or ready interstitial.</summary>
    public void DisableAds()
    {
        adsEnabled = false;
        interstitialRequested = false;
        Debug.Log("Ads: disabled");
    }

    public void RequestInterstitial()
    {
        if (!interstitialRequested)
        {
            interstitialRequested = true;
            interstitialRequestTime = Time.time;
        }
        Debug.Log("Ads: interstitial requested");
    }

    public bool ShowInterstitial(EventAds onClose)
    {
        return ShowInters("interstitial", onClose);
    }

    public bool ShowVideoInters(EventAds onClose)
    {
        return ShowInters("video interstitial", onClose);
    }

    /// <summary>onLoaded runs once, a second after this request, if the video is ready and
    /// callLoadReward is still set. A later request replaces it.</summary>
    public void RequestRewardBasedVideo(EventAds onLoaded = null)
    {
        if (!rewardRequested)
        {
            rewardRequested = true;
            rewardRequestTime = Time.time;
        }
        callLoadReward = true;
        this.onLoaded = onLoaded;
        loadPending = true;
        loadCheckTime = Time.time + readyDelay;
        Debug.Log("Ads: reward video requested");
    }

    public bool ShowRewardBasedVideo(EventAds reward)
    {
        if (!RewardReady())
        {
            Debug.Log("Ads: no reward video ready");
            return false;
        }
        rewardRequested = false;
        Debug.Log("Ads: reward video shown");
        if (reward != null)
            reward();
        return true;
    }

    /// <summary>Kept only: nothing in the stand-in cancels a load.</summary>
    public void SetEventCancelLoadReward(EventAds onCancel)
    {
        onCancelLoadReward = onCancel;
    }

    private bool ShowInters(string kind, EventAds onClose)
    {
        if (!adsEnabled)
        {
            Debug.Log("Ads: " + kind + " refused, ads disabled");
            return false;
        }
        if (!interstitialRequested || Time.time < interstitialRequestTime + readyDelay - epsilon)
        {
            Debug.Log("Ads: no " + kind + " ready");
            return false;
        }
        interstitialRequested = false;
        Debug.Log("Ads: " + kind + " shown");
        if (onClose != null)
            onClose();
        return true;
    }

    private bool RewardReady()
    {
        return rewardRequested && Time.time >= rewardRequestTime + readyDelay - epsilon;
    }
}
