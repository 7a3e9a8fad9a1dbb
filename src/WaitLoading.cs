using UnityEngine;

/// <summary>
/// The loading overlay (Controller.loadingPrefab) shown while a reward video loads; todo runs
/// when it has loaded, unless the wait is cancelled.
/// </summary>
public class WaitLoading : MonoBehaviour
{
    public static Event todo;
    private static WaitLoading current;

    private void Awake()
    {
        if (current && current != this)
        {
            Destroy(current.gameObject);
        }
        current = this;
    }

    /// <summary>
    /// Cancels the wait: todo is dropped and the overlay removed.
    /// </summary>
    public static void Escape()
    {
        todo = null;
        Destroy();
    }

    /// <summary>
    /// Back key: true if an overlay was up and is now cancelled.
    /// </summary>
    public static bool Cancel()
    {
        if (current)
        {
            Escape();
            return true;
        }
        return false;
    }

    public static void ReshowRewardVideo(Event todo)
    {
        Controller.LoadingCanvas(todo);
        Ads.main.RequestRewardBasedVideo(Loaded);
    }

    private static void Loaded()
    {
        Event loaded = todo;
        todo = null;
        Destroy();
        if (loaded != null)
        {
            loaded();
        }
    }

    /// <summary>
    /// Removes the overlay.
    /// </summary>
    public static void Destroy()
    {
        if (current)
        {
            Destroy(current.gameObject);
        }
        current = null;
    }
}
