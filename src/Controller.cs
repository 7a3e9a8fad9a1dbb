/*
 * Keeps one game controller alive across scenes. The first instance becomes main and survives
 * scene loads; later copies destroy themselves. It seeds default preferences, caches the sound and
 * music switches, and converts the pointer into world units every frame. A gift prefab spawns
 * after each two-minute wait, and the spawn is postponed in further two-minute steps while
 * offline. Loading ends through CheckCurrentLoad, which is fed by Start and by the ten-second
 * CheckExtra timer. Once loading ends, FinishLoad shows an interstitial or removes the loading
 * screen. The class also wraps scene loads, an AudioSource bank with fixed slots, and reward-video
 * retries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System;
using UnityEngine.EventSystems;
using Firebase;

public class Controller : MonoBehaviour
{
    public GameObject loadingPrefab;
    public GameObject giftPrefab;
    public static Controller main;
    public static string themesName = "Ocean";
    /// <summary>
    /// Starts at 5, the same index BackGroundGameplayController picks for "Ocean".
    /// </summary>
    public static byte serialThemes = 5;
    /// <summary>
    /// Counts CheckCurrentLoad calls; loading can only finish once this passes 1.
    /// </summary>
    private static byte currentNeederLoaded;
    private static byte currentExtraLoaded;
    private static bool timeCheckOut;
    private static bool loaded;
    /// <summary>
    /// World-space offset of the pointer from the screen center, refreshed in Update.
    /// </summary>
    public static Vector2 picker;
    /// <summary>
    /// Start reads the screen size once, so later resolution or orientation changes are not
    /// reflected in picker.
    /// </summary>
    private Vector3 screenHalfSize;
    /// <summary>
    /// World units per screen pixel: the orthographic height (2×size) divided by the pixel height.
    /// Size 8 on a 1600-pixel-high screen gives 0.01.
    /// </summary>
    private float scalePicker;
    public Purchaser IAP;
    private AudioSource[] audios;
    /// <summary>
    /// byte.MaxValue means no track has been chosen yet, so the musicOrder &lt; 3 check in
    /// SwitchMusic skips playback.
    /// </summary>
    private byte musicOrder = byte.MaxValue;
    public static float startTime;
    public static byte countMapToRate;
    public GameObject[] rendersBackground;
    public Sprite[] spriteGamePlayCoreBar;
    public Sprite[] spriteGamePlayTargetBar;
    private bool soundOn;
    private bool musicOn;
    private bool isTablet;
    private long LastTick;

    #region MonoBehavior
    private void Start()
    {
        // A duplicate from reloading the scene destroys itself and stops here.
        if (main)
        {
            if (main != this)
            {
                Destroy(gameObject);
                return;
            }
        }
        else
        {
            main = this;
            IAP = GetComponent<Purchaser>();
            DontDestroyOnLoad(gameObject);
            StartCoroutine(CheckExtra());
            // Counts as the first of the two calls needed before FinishLoad can run.
            CheckCurrentLoad(true);
            scalePicker = Camera.main.orthographicSize * 2 / Screen.height;
            screenHalfSize = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            audios = GetComponents<AudioSource>();
        }
        // The hint count and the "lvdmk1" string are seeded only when their keys are absent, so
        // saved values are kept.
        if (!PlayerPrefs.HasKey("Hint"))
        {
            PlayerPrefs.SetInt("Hint", 3);
        }
        if (!PlayerPrefs.HasKey("lvdmk1"))
        {
            PlayerPrefs.SetString("lvdmk1", "0");
        }

        soundOn = PopupSetting.CheckSound();
        musicOn = PopupSetting.CheckMusic();
        // A width/height ratio above 0.7 counts as a tablet: 1536×2048 gives 0.75, while 1080×1920
        // gives 0.5625.
        if ((float)Screen.width/ Screen.height > 0.7f)
        {
            isTablet = true;
        }
        
        StartCoroutine(WaitToNextGift());
        try
        {
            // The dependency check runs asynchronously and its result is only logged on failure.
            // The activation event below is sent without waiting for it.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                var dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                }
                else
                {
                    UnityEngine.Debug.LogError(string.Format(
                      "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
            Analitics.SendEvent("Game_active");
        }
        catch { }
    }
    private void Update()
    {
        // mousePosition is in pixels from the bottom-left, so subtracting the half screen centers
        // it. On 1080×1920 with scale 0.01, a click at (540, 1460) gives (0, 5).
        picker = (Input.mousePosition - screenHalfSize) * scalePicker;
    }

    #endregion
    #region Action
    public static void CheckCurrentLoad(bool needer)
    {
        if (needer)
        {
            currentNeederLoaded++;
        }
        else
        {
            currentNeederLoaded++;
        }
        // Finishing needs more than one call, no earlier finish, and either the ten-second timeout
        // or currentExtraLoaded above zero.
        if (currentNeederLoaded > 1 && !loaded)
        {
            if (timeCheckOut || currentExtraLoaded > 0)
            {
                FinishLoad();
            }
        }
    }
    public void OnIterstitialClose()
    {
        Destroy(Loading.main.gameObject);
    }
    private static void FinishLoad()
    {
        // Set first, so later CheckCurrentLoad calls cannot finish a second time.
        loaded = true;
        // When no interstitial is shown, the loading screen is removed at once. Otherwise
        // OnIterstitialClose is handed over to run when the ad closes.
        if (!Ads.main.ShowInterstitial(main.OnIterstitialClose))
        {
            main.OnIterstitialClose();
        }
    }
    private IEnumerator CheckExtra()
    {
        yield return new WaitForSeconds(10f);
        timeCheckOut = true;
        CheckCurrentLoad(false);
    }
    //waiting for next gift
    private IEnumerator WaitToNextGift()
    {
        float time = 120;

        while (true)
        {
            yield return new WaitForSeconds(time);
            // While the device is offline, the wait repeats in 120-second steps, so a gift appears
            // only after a wait that ends with network reachable.
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return new WaitForSeconds(time); 
            }
            Instantiate(giftPrefab);
        }
    }
    private static void OpenHomeScene()
    {
        SceneManager.LoadScene("Home");
    }
    public static void OpenGamePlayScene()
    {
        SceneManager.LoadScene("GamePlay");
    }
    public static void OpenChooseScene()
    {
        // The scene name is built from the theme, for example "MapChooseOcean" for the default
        // theme.
        SceneManager.LoadScene("MapChoose" + themesName);
    }
    private static void OpenStageScene()
    {
        SceneManager.LoadScene("Stage");
    }
    public void RemoveAds()
    {
        IAP.BuyRemoveAds();
    }
    public void PlayMusic(int serial)
    {
        // Remembered even when music is off, so SwitchMusic can start this track later. Slots 0–2
        // are music; slots 3–15 are played by the Sound methods.
        musicOrder = (byte)serial;
        // Nothing restarts if the track is already playing. Otherwise the other two music slots
        // are stopped before this one plays.
        if (musicOn && !audios[serial].isPlaying)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i != serial)
                {
                    audios[i].Stop();
                }
            }
            audios[serial].Play();
        }
    }
    public void TurnOffMusic()
    {
        for (int i = 0; i < 3; i++)
        {
            audios[i].Stop();
        }
    }
    public void TurnOffMusic(int serial)
    {
        audios[serial].Stop();
    }
    public  void SoundButton()
    {
        if (soundOn)
        {
            audios[3].Play();
        }
    }
    public void SoundExplodeRow()
    {
        if (soundOn)
        {
            audios[4].Play();
        }
    }
    public void SoundExplodSpot()
    {
        if (soundOn)
        {
            audios[5].Play();
        }
    }
    public void SoundItemCollect()
    {
        if (soundOn)
        {
            audios[6].Play();
        }
    }
    public void SoundLose()
    {
        if (soundOn)
        {
            audios[7].Play();
        }
    }
    public void SoundMoveFail()
    {
        if (soundOn)
        {
            audios[8].Play();
        }
    }
    public void SoundPrizeReceive()
    {
        if (soundOn)
        {
            audios[9].Play();
        }
    }
    public void SoundRainbowSpot()
    {
        if (soundOn)
        {
            audios[10].Play();
        }
    }
    public void SoundSpotTouch()
    {
        if (soundOn)
        {
            audios[11].Play();
        }
    }
    public  void SoundLuckyWheel()
    {
        if (soundOn)
        {
            audios[12].Play();
        }
    }
    public void SoundWin()
    {
        if (soundOn)
        {
            audios[13].Play();
        }
    }
    public void SoundItemBoom()
    {
        if (soundOn)
        {
            audios[14].Play();
        }
    }
    public void SoundItemThunder()
    {
        if (soundOn)
        {
            audios[15].Play();
        }
    }
    
    public void SwitchSound(bool swichOn)
    {
        soundOn = swichOn;
    }
    public void SwitchMusic(bool swichOn)
    {
        // Only a switch from off to on plays the remembered track, and only if one of slots 0–2
        // was chosen.
        if(swichOn && !musicOn && musicOrder < 3)
        {
            audios[musicOrder].Play();
        }
        musicOn = swichOn;
    }
    public void ScaleCanvasForTablet(Transform tramsform)
    {
        if (isTablet)
        {
            Vector2 scale = tramsform.localScale;
            // Tablets get the transform scaled down to 70%.
            tramsform.localScale = (scale * 0.7f);
        }
    }
    public static void LoadingCanvas(Event todo)
    {
        Instantiate(main.loadingPrefab);
        WaitLoading.todo = todo;
        Ads.main.SetEventCancelLoadReward(WaitLoading.Escape);
    }
    public static void ShowRewardVideo(EventAds reward)
    {
        // If the video cannot show now, the handler is kept in lastEventReward and WaitLoading is
        // asked to retry through Reward.
        if (!Ads.main.ShowRewardBasedVideo(reward))
        {
            lastEventReward = reward;
            WaitLoading.ReshowRewardVideo(Reward);
        }
    }
    private static void Reward()
    {
        // This is the second attempt. If it also fails, a new video is requested with
        // WaitLoading.Destroy as its callback.
        if(!Ads.main.ShowRewardBasedVideo(lastEventReward))
        Ads.main.RequestRewardBasedVideo(WaitLoading.Destroy);
    }
    private static EventAds lastEventReward;
    #endregion
}
