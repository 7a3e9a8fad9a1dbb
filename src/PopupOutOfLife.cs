/*
 * Shows the countdown to the next life and offers a video or a five-life purchase. In a scene with
 * a MapController, it defers to that controller. Elsewhere, it updates lives through
 * DataController itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOutOfLife : MonoBehaviour
{
    public Text timeNextLife;

    void Update()
    {
        if (MapController.main)
            timeNextLife.text = MapController.main.textLiveTime.text;
        else
        {
            DataController.main.UpdateLive();
            // The remaining time is unitTime minus the elapsed liveTime; with 600 and 150,
            // ShowTimeMinute receives 450.
            timeNextLife.text = TextTime.ShowTimeMinute(DataController.main.unitTime - DataController.main.liveTime);
        }
    }

    public void WatchVideo()
    {
        MapController.WachVideo();
    }

    public void BuyFullLive()
    {
        if (MapController.main)
            MapController.main.Buy5Lives();
        else
        {
            // The popup closes only when Buy5Live reports success.
            if(DataController.main.Buy5Live())
                PopupController.Escape();
        }
    }
}
