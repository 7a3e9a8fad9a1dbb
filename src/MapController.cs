using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map-choose scene: one button per level with its stars, and the time to the next life.
/// </summary>
public class MapController : MonoBehaviour
{
    /// <summary>
    /// The level being played, 1-based.
    /// </summary>
    public static int serialMap = 1;
    public static MapController main;
    public Text textLiveTime;
    /// <summary>
    /// One per level: buttons[i] opens level i + 1.
    /// </summary>
    public ButtonOnCamera[] buttons;

    private void Awake()
    {
        main = this;
    }

    private void Start()
    {
        char[] mapInfo = DataController.main.mapInfo;
        for (int i = 0; i < buttons.Length; i++)
        {
            int serial = i + 1;
            int star = i < mapInfo.Length ? mapInfo[i] - '0' : 0;
            for (int s = 0; s < buttons[i].stars.Length; s++)
            {
                buttons[i].stars[s].enabled = s < star;
            }
            // Locked levels do nothing.
            if (serial <= mapInfo.Length)
            {
                buttons[i].onClick = () => OpenMap(serial);
            }
        }
    }

    private void Update()
    {
        DataController.main.UpdateLive();
        if (DataController.main.live >= 5)
        {
            textLiveTime.text = "Full";
        }
        else
        {
            textLiveTime.text = TextTime.ShowTimeMinute(DataController.main.unitTime - DataController.main.liveTime);
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !WaitLoading.Cancel())
        {
            PopupController.Escape();
        }
    }

    private void OpenMap(int serial)
    {
        Controller.main.SoundButton();
        DataController.main.UpdateLive();
        if (DataController.main.live > 0)
        {
            serialMap = serial;
            GameObjectBundle.map = Map.GetMap("Maps/map" + serial);
            Controller.OpenGamePlayScene();
        }
        else
        {
            PopupController.ActivePopupOutOfLive();
        }
    }

    /// <summary>
    /// A reward video gives one life. Also called from the game scene, where this one is gone.
    /// </summary>
    public static void WachVideo()
    {
        Controller.ShowRewardVideo(RewardLive);
    }

    private static void RewardLive()
    {
        DataController.main.Add1Live();
        PopupController.Close(PopupName.OutOfLive);
    }

    public void Buy5Lives()
    {
        if (DataController.main.Buy5Live())
        {
            PopupController.Escape();
        }
    }
}
