/*
 * Static helpers for the store link. Sharing plays the button sound, then a coroutine on the
 * caller's MonoBehaviour builds a plain-text ACTION_SEND intent and opens an Android chooser. Rate
 * opens the store page in the browser or store app.
 */
using System.Collections;
using UnityEngine;

public class RateAndShare : MonoBehaviour
{
    /// <summary>
    /// A static method cannot start a coroutine, so the caller's component hosts it. That host's
    /// game object must be active, or StartCoroutine fails.
    /// </summary>
    public static void OnAndroidTextSharingClick(MonoBehaviour hostCoroutine)
    {
        Controller.main.SoundButton();
        hostCoroutine.StartCoroutine(ShareAndroidText());
    }

    private static IEnumerator ShareAndroidText()
    {
        string subject = "Amazing Dots";
        string body = "https://play.google.com/store/apps/details?id=com.brivobex.dotsconnect";
        // The Android intent is built only after the current frame ends.
        yield return new WaitForEndOfFrame();
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The chooser lets the user choose the target app, with "Share Via" as its title.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    public static void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brivobex.dotsconnect");
    }
}
