/*
 * Runs the home screen: on start it shows the background sprite for the current map, on Escape it
 * may quit, and its public button handlers pass presses on to sound, scene, popup, rating, sharing
 * and reward-video code.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeController : MonoBehaviour {
    public Image renderSound;
    public Sprite spriteSoundOn;
    public Sprite spriteSoundOff;
    public SpriteRenderer renderBackground;
    public Sprite[] backgroundSprites;
    Event e;

    void Start() {
        // The array is indexed from zero, so a serialMap of 1 shows element 0; a serialMap of 0 or
        // above the array length throws.
        renderBackground.sprite = backgroundSprites[MapController.serialMap - 1];
    }

    void Update() {        
        // Quits only if WaitLoading.Cancel() is false and PopupController.Escape() returns
        // PopupName.none; the short-circuit skips popups while a wait is cancelled.
        if (Input.GetKeyDown(KeyCode.Escape) && !WaitLoading.Cancel() && PopupController.Escape() == PopupName.none) {
            Application.Quit();
        }
    }

    public void OnButtonPlay() {
        Controller.main.SoundButton();
        Controller.OpenChooseScene();
    }

    public void PopupShop() {
        PopupController.ActivePopupShop();
    }

    public void Rate() {
        RateAndShare.Rate();
    }

    public void ShareBtn() {
        RateAndShare.OnAndroidTextSharingClick(this);
    }

    public void PopupSetting() {
        PopupController.ActivePopupSetting();
    }

    public void FreeGem() {
        // AddOneDiamond is passed as the reward callback; if the video can't be shown, FreeGem is
        // handed to WaitLoading so it can try again.
        if (Ads.main.ShowRewardBasedVideo(DataController.main.AddOneDiamond)) {
            Analitics.SendEvent("Free_gem");
            Analitics.SendEvent("Home_free_gem");
        } else {
            WaitLoading.ReshowRewardVideo(FreeGem);
        }
    }
}
