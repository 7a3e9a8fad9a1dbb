/*
 * Drives the game through a Play session with scripted commands (waits, presses, taps, back,
 * restarts) and checks the results through the text from Show, PlayerPrefs, the recorded analytics
 * events, the AudioSource components and the started Android activities. The areas covered are the
 * home screen, saved progress, life refill, rewarded videos, the lucky wheel, the gift box,
 * purchases, the rate popup and the popup stack. Each test owns its Play inside a using block, and
 * a few open a second one for a fresh session. Values written to PlayerPrefs are read back after
 * Restart, which is how the tests simulate time away and saved progress.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Both the Rate button and the share intent must use this exact address: Rate through
    /// Application.lastURL, Share as the text extra.
    /// </summary>
    private const string StorePage = "https://play.google.com/store/apps/details?id=com.brivobex.dotsconnect";

    /// <summary>
    /// Drags the longest chain on the board until the win popup shows.
    /// </summary>
    private static AudioSource[] Audio()
    {
        // Tests read index 3 by its playCount and the first three by isPlaying, so they depend on
        // the order of AudioSource components on Controller.main.
        return Controller.main.GetComponents<AudioSource>();
    }

    [Fact]
    public void Start()
    {
        using (Play play = new Play())
        {
            // Right after construction, Show describes the loading screen and the starting data
            // before any wait has run.
            string loading = play.Show();
            Assert.Contains("Title: Loading...", loading);
            Assert.Contains("data: diamonds 3, lives 5, boosters 3 3 3 3, spins 1", loading);
            Assert.Equal(3, PlayerPrefs.GetInt("Hint"));
            Assert.Equal("0", PlayerPrefs.GetString("lvdmk1"));
            Assert.Equal("0", new string(DataController.main.mapInfo));
            Assert.Equal(new[] { "Game_active" }, FirebaseAnalytics.events);
            // The expected size is 1280/720 × 5, about 8.889, compared to three decimal places.
            Assert.Equal(1280f / 720f * 5f, Camera.main.orthographicSize, 3);
            Assert.Equal(ColorController.main.dotNatureColors[3], ColorController.main.colorMaterials[3].color);
            Assert.Equal("home_background_0", Session.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
            // The two waits bracket the end of loading between 9.9 and 10.1 seconds; other tests
            // wait 11 to reach the home screen.
            play.Do("wait 9.9");
            Assert.Contains("Loading...", play.Show());
            play.Do("wait 0.2");
            Assert.DoesNotContain("Loading...", play.Show());
        }
    }

    [Fact]
    public void SavedProgressAcrossRestarts()
    {
        using (Play play = new Play())
        {
            // One diamond from the video (1.1 s) and one booster from the free wheel spin (4.1 s)
            // are collected before playing, which is why Home later shows 4 diamonds and boosters
            // 4 3 3 3.
            play.Do("wait 11", "press Home FreeGem", "wait 1.1", "press LuckyWheelPopup SetActive true", "press LuckyWheelPopup FreeSpin", "wait 4.1");
            play.OpenLevel(1);
            play.Win();
            play.WaitForWinPopup();
            string best = DataController.main.GetHighScore(1);
            // Tapping Level2 spends a life that Restart must keep.
            play.Do("press Win GotoMap", "tap Level2");
            play.Restart();
            play.Do("wait 11");
            string home = play.Show();
            Assert.Contains("diamonds 4,", home);
            Assert.Contains("boosters 4 3 3 3, spins 0", home);
            play.Do("press Home OnButtonPlay");
            string map = play.Show();
            Assert.Contains("lives 4", map);
            // One spent life is refilled over 1200 s (20:00), so after a little play the countdown
            // reads between 18:00 and 19:59.
            Assert.Matches("LiveTime: 1[89]:[0-5][0-9]", map);
            // mapInfo holds one character per map; '2', for example, gives 2 enabled star sprites
            // on the Level1 button.
            char stars = DataController.main.mapInfo[0];
            Assert.InRange(stars, '1', '3');
            Assert.Equal(stars - '0', Session.Find("Level1").GetComponentsInChildren<SpriteRenderer>().Count(s => s.enabled));
            Assert.Equal(best, DataController.main.GetHighScore(1));
            Assert.NotEqual("0", best);
            play.Do("tap Level2");
            Assert.Contains("scene: GamePlay", play.Show());
        }
    }

    [Fact]
    public void LivesRefillAfter6000SecondsOrOnANewDay()
    {
        using (Play play = new Play())
        {
            // Waiting 1300 s with full lives banks nothing extra, so opening level 1 still leaves
            // 4.
            play.Do("wait 1300");
            play.OpenLevel(1);
            Assert.Contains("lives 4,", play.Show());
        }
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            // Restart keeps the spent life.
            play.Restart();
            Assert.Contains("lives 4,", play.Show());
            // 2500 s is more than the 1200 s one life takes, so the spent life is back when the
            // map opens.
            play.Do("wait 2500", "press Home OnButtonPlay");
            Assert.Contains("lives 5,", play.Show());
            // Restarts read lastTimeQuitGame to count time away; here 1300 s away with full lives
            // keeps them at 5.
            PlayerPrefs.SetString("lastTimeQuitGame", DateTime.Now.AddSeconds(-1300).ToString());
            play.Restart();
            play.Do("press Home OnButtonPlay");
            Assert.Contains("lives 5,", play.Show());
            // A quit time one day back counts as a new day, which also raises spins from 1 to 2.
            PlayerPrefs.SetString("lastTimeQuitGame", DateTime.Now.AddDays(-1).ToString());
            play.Restart();
            Assert.Contains("lives 5, boosters 3 3 3 3, spins 2", play.Show());
            // Bought lives above five are kept, on the same day and the next.
            PlayerPrefs.SetFloat("liveTime", 7 * 1200);
            PlayerPrefs.SetString("lastTimeQuitGame", DateTime.Now.ToString());
            play.Restart();
            Assert.Contains("lives 7,", play.Show());
            PlayerPrefs.SetString("lastTimeQuitGame", DateTime.Now.AddDays(-1).ToString());
            play.Restart();
            Assert.Contains("lives 7, boosters 3 3 3 3, spins 2", play.Show());
            // The daily event is checked only when the day of the month is above 1.
            if (DateTime.Now.Day > 1)
            {
                Assert.Contains("Game_active_per_day", FirebaseAnalytics.events);
            }
        }
    }

    [Fact]
    public void HomeButtons()
    {
        using (Play play = new Play())
        {
            play.Do("wait 11", "press Home PopupShop");
            Assert.Contains("popups: Shop", play.Show());
            // Sound is switched off before the click count is taken, so the later presses must
            // leave it unchanged.
            play.Do("back", "press Home PopupSetting", "press Setting SwitchSound");
            int clicks = Audio()[3].playCount;
            play.Do("press Setting SwitchMusic", "back", "press Home Rate", "press Home ShareBtn");
            Assert.Equal(clicks, Audio()[3].playCount);
            // Rate opens the store address, and Share starts exactly one SEND activity that
            // carries the same address.
            Assert.Equal(StorePage, Application.lastURL);
            AndroidJavaObject.StartedActivity share = AndroidJavaObject.startedActivities.Single();
            Assert.Equal("android.intent.action.SEND", share.action);
            Assert.Equal(StorePage, share.extras["android.intent.extra.TEXT"]);
            // The reward is paid after about a second: diamonds go from 3 to 4, the Receive popup
            // opens and the new total is saved.
            play.Do("press Home FreeGem");
            Assert.Contains("Text: Waiting for a video...", play.Show());
            play.Do("wait 1.1");
            string rewarded = play.Show();
            Assert.Contains("diamonds 4,", rewarded);
            Assert.Contains("popups: Receive", rewarded);
            Assert.Equal(4, PlayerPrefs.GetInt("diamond"));
            // The first back closes Receive; the second, with no popup left on Home, quits.
            play.Do("back");
            Assert.False(Player.HasQuit);
            play.Do("back");
            Assert.True(Player.HasQuit);

            // After Restart the sound and music switches still read off in GamePlay, so nothing
            // plays until music is switched on from Pause.
            play.Restart();
            play.OpenLevel(1);
            Assert.StartsWith("scene: GamePlay", play.Show());
            Assert.Equal(0, Audio()[3].playCount);
            Assert.DoesNotContain(Audio().Take(3), a => a.isPlaying);
            play.Do("press GameController Setting", "press Pause SwitchMusic");
            Assert.Contains("sound off, music on, track 2", play.Show());
            play.Do("press Pause SwitchMusic");
            Assert.DoesNotContain(Audio().Take(3), a => a.isPlaying);
        }
    }

    [Fact]
    public void WaitLoading_RunsOnceAndTheBackKeyCancelsIt()
    {
        using (Play play = new Play())
        {
            // A second press while a video is pending adds no second waiting text, and after 1.1 s
            // the reward is a single diamond (3 → 4).
            play.Do("wait 11", "press Home FreeGem", "press Home FreeGem");
            Assert.Single(play.Show().Split('\n'), line => line.Contains("Waiting for a video"));
            play.Do("wait 1.1");
            Assert.Contains("diamonds 4,", play.Show());
            // Back while waiting cancels the video without quitting and leaves the earlier Receive
            // popup open; the cancelled video pays nothing, so diamonds stay at 4.
            play.Do("press Home FreeGem", "back");
            string cancelled = play.Show();
            Assert.DoesNotContain("Waiting for a video", cancelled);
            Assert.Contains("popups: Receive", cancelled);
            Assert.False(Player.HasQuit);
            play.Do("wait 1.1");
            Assert.Contains("diamonds 4,", play.Show());
        }
    }

    [Fact]
    public void LuckyWheel()
    {
        using (Play play = new Play())
        {
            // SetActive true opens the wheel popup directly with one free spin on offer.
            play.Do("wait 11", "press LuckyWheelPopup SetActive true");
            Assert.Contains("FreeSpinText: Spin +1", play.Show());
            // FreeSpin grants the spin and Spin uses it at once; spins drop to 0, FreeSpin hides
            // and the video spin is offered.
            play.Do("press LuckyWheelPopup FreeSpin", "press LuckyWheelPopup Spin");
            string spinning = play.Show();
            Assert.Contains("spins 0", spinning);
            Assert.Equal("FreeSpin is hidden", play.Do("press LuckyWheelPopup FreeSpin"));
            Assert.Contains("VideoSpinText: Spin by video", spinning);
            Assert.Contains("Toast: Prize wheel is wheeling", spinning);
            // A spin lasts about 4 s; the asserted prize is one item1 booster (3 → 4), saved with
            // luckywheel back at 0.
            play.Do("wait 4.1");
            string prize = play.Show();
            Assert.Contains("boosters 4 3 3 3", prize);
            Assert.Contains("PrizeNumber: x1", prize);
            Assert.Equal(0, PlayerPrefs.GetInt("luckywheel"));
            Assert.Equal(4, PlayerPrefs.GetInt("item1"));
            // GetX2 doubles that prize, adding one more item1 (4 → 5).
            play.Do("press LuckyWheelPopup GetX2");
            Assert.Contains("boosters 5 3 3 3", play.Show());
            // With no free spin left, Spin waits for a video first; 5.2 s covers the 1.1 s video
            // and the 4.1 s spin, and the prize asserted is 5 diamonds (3 → 8).
            play.Do("back", "press LuckyWheelPopup Spin");
            Assert.Contains("Waiting for a video", play.Show());
            play.Do("wait 5.2");
            Assert.Contains("diamonds 8,", play.Show());
            Assert.Equal(8, PlayerPrefs.GetInt("diamond"));
        }
    }

    [Fact]
    public void LuckyWheel_ReportsThePrizeOnceWhereItStops()
    {
        using (Play play = new Play())
        {
            play.Do("wait 11", "press LuckyWheelPopup SetActive true");
            LuckyWheel wheel = Session.Find("Wheel").GetComponent<LuckyWheel>();
            int reports = 0;
            int prize = -1;
            // The handler counts every report and keeps the last prize index.
            wheel.result += won => { reports++; prize = won; };
            // At 3.9 s the wheel is still turning with nothing reported; by 4.1 s it has stopped
            // and reported exactly once.
            play.Do("press LuckyWheelPopup FreeSpin", "wait 3.9");
            Assert.True(wheel.IsWheeling());
            Assert.Equal(0, reports);
            play.Do("wait 0.2");
            Assert.False(wheel.IsWheeling());
            Assert.Equal(1, reports);
            // Sectors are 45° apart, so prize n rests at z = (360 − 45n) mod 360: prize 2 at 270°,
            // prize 0 at 0°.
            Assert.Equal((360 - prize * 45) % 360, wheel.transform.localRotation.eulerAngles.z, 2);
            // Waiting longer must not report the prize again.
            play.Do("wait 1");
            Assert.Equal(1, reports);
        }
    }

    [Fact]
    public void GiftBox()
    {
        using (Play play = new Play(5))
        {
            // The gift appears at 120 s: it is absent at 119.9 and present at 120.1, and Show then
            // lists the press command for it.
            play.Do("wait 119.9");
            Assert.Null(Session.Find("Gift"));
            Assert.Contains("gift: press Gift OnClick", play.Do("wait 0.2", "show"));
            // Pressing twice opens the gift once: one diamond (3 → 4) and a single open_giftbox
            // event.
            play.Do("press Gift OnClick", "press Gift OnClick");
            string opened = play.Show();
            Assert.Contains("diamonds 4,", opened);
            Assert.Contains("Text: Gift opened", opened);
            Assert.Single(FirebaseAnalytics.events, "open_giftbox");
            // An opened gift is gone 0.3 s later; the next one arrives within 120 s and, left
            // unopened, is gone 10.3 s after that.
            play.Do("wait 0.3");
            Assert.Null(Session.Find("Gift"));
            play.Do("wait 120");
            Assert.NotNull(Session.Find("Gift"));
            play.Do("wait 10.3");
            Assert.Null(Session.Find("Gift"));
        }
    }

    [Fact]
    public void GiftBox_WaitsWhileOffline()
    {
        using (Play play = new Play())
        {
            // Time spent offline does not count: 121 s offline plus 118 s online bring no gift,
            // and 2 more seconds do.
            Application.internetReachability = NetworkReachability.NotReachable;
            play.Do("wait 121");
            Assert.Null(Session.Find("Gift"));
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            play.Do("wait 118");
            Assert.Null(Session.Find("Gift"));
            play.Do("wait 2");
            Assert.NotNull(Session.Find("Gift"));
        }
    }

    [Fact]
    public void Purchases()
    {
        using (Play play = new Play())
        {
            // Buying without a completed payment fails both purchases and leaves 3 diamonds.
            play.Do("wait 11", "press Home PopupShop", "press Game BuyDiamond1", "press Game RemoveAds");
            Assert.Contains("diamonds 3,", play.Show());
            Assert.Equal(2, Player.Log.Count(line => line.StartsWith("OnPurchaseFailed")));
            // TestPay completes each diamond product: 3 + 10 + 50 + 100 = 163, saved and logged as
            // three events after Game_active.
            UnityPurchasing.TestPay(Purchaser.PRODUCT_DIAMOND_1);
            UnityPurchasing.TestPay(Purchaser.PRODUCT_DIAMOND_2);
            UnityPurchasing.TestPay(Purchaser.PRODUCT_DIAMOND_3);
            Assert.Contains("diamonds 163,", play.Show());
            Assert.Equal(163, PlayerPrefs.GetInt("diamond"));
            Assert.Equal(new[] { "Buy_x10_gems", "Buy_x50_gems", "Buy_x100_gems" }, FirebaseAnalytics.events.Skip(1));
            // Removing ads logs the change and saves the RemoveAds key, so ads stay off after
            // Restart.
            UnityPurchasing.TestPay(Purchaser.PRODUCT_REMOVE_ADS);
            Assert.Contains("Ads: disabled", Player.Log);
            Assert.True(PlayerPrefs.HasKey("RemoveAds"));
            play.Restart();
            Assert.DoesNotContain("Ads: enabled", Player.Log);
            // Restore runs only when the platform is iPhone; on Android it logs a failure.
            play.Do("press Game RestorePurchases");
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Player.Log);
            Application.platform = RuntimePlatform.IPhonePlayer;
            play.Do("press Game RestorePurchases");
            Assert.StartsWith("RestorePurchases continuing: False", Player.Log.Last());
        }
        using (Play play = new Play())
        {
            // A remove-ads receipt already held at start is enough to set RemoveAds and turn ads
            // off.
            UnityPurchasing.TestGiveReceipt(Purchaser.PRODUCT_REMOVE_ADS);
            play.Restart();
            Assert.True(PlayerPrefs.HasKey("RemoveAds"));
            Assert.Equal("Ads: disabled", Player.Log.Last(line => line.StartsWith("Ads: ")));
        }
    }

    [Fact]
    public void RatePopup()
    {
        using (Play play = new Play())
        {
            play.Do("wait 11", "press RatePopup SetActive true");
            Rate rate = Session.Find("RatePopup").GetComponent<Rate>();
            // The rate button stays disabled until a star is chosen.
            Assert.False(rate.RateBtn.interactable);
            play.Do("press RatePopup Star5");
            Assert.Contains("Stars: 5 Star", play.Show());
            // Choosing 4 after 5 darkens the fifth star again; four stars send the player to the
            // store, with no activity started.
            play.Do("press RatePopup Star4", "press RatePopup RateButton");
            Assert.Equal(ColorController.main.colorDark, rate.star5.color);
            Assert.Equal(StorePage, Application.lastURL);
            Assert.Empty(AndroidJavaObject.startedActivities);
            // Three stars send an email intent instead (message/rfc822 with an EMAIL extra).
            play.Do("press RatePopup Star3", "press RatePopup RateButton");
            AndroidJavaObject.StartedActivity mail = AndroidJavaObject.startedActivities.Single();
            Assert.Equal("message/rfc822", mail.type);
            Assert.Contains("android.intent.extra.EMAIL", mail.extras.Keys);
            // The added newline lets an empty popup list match even when it is the last line of
            // Show.
            Assert.Contains("popups: \n", play.Show() + "\n");
        }
    }

    [Fact]
    public void PopupController_EscapeClosesTheTopPopupFirst()
    {
        using (Play play = new Play())
        {
            // Setting, Shop and then the wheel, opened directly and reported as Other, are stacked
            // in that order.
            play.Do("wait 11", "press Home PopupSetting", "press Home PopupShop", "press LuckyWheelPopup SetActive true");
            // Each Escape closes the top popup and returns its name, and returns none once the
            // stack is empty.
            Assert.Equal(PopupName.Other, PopupController.Escape());
            Assert.Equal(PopupName.Shop, PopupController.Escape());
            // The short wait lets the closed Shop leave the popup list before Show is read.
            play.Do("wait 0.02");
            Assert.Contains("popups: Setting\n", play.Show());
            Assert.Equal(PopupName.Setting, PopupController.Escape());
            Assert.Equal(PopupName.none, PopupController.Escape());
            play.Do("press Home PopupShop");
            // ClearStack empties the stack without closing anything: Escape then returns none
            // while Shop stays open.
            PopupController.ClearStack();
            Assert.Equal(PopupName.none, PopupController.Escape());
            Assert.Contains("popups: Shop", play.Show());
        }
    }
}
