using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Out of moves or time: continue by video or give up.
/// </summary>
public class PopupOutOfMove : MonoBehaviour
{
    public static PopupOutOfMove main;
    public Text textContent;

    private void OnEnable()
    {
        main = this;
    }

    public void Continue()
    {
        Controller.ShowRewardVideo(Reward);
    }

    private void Reward()
    {
        PopupController.Close(gameObject);
        GameController.main.ExtraMove();
    }

    public void GiveUp()
    {
        PopupController.Close(gameObject);
        PopupController.ActivePopupLevelFaiL();
    }
}
