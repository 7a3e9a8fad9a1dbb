using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The receive popup: shows what was received and how many.
/// </summary>
public class PopupReceive : MonoBehaviour
{
    public Image imageReceive;
    public Text numberReceive;
    /// <summary>
    /// 0 diamonds, 1 to 4 the boosters.
    /// </summary>
    public Sprite[] spritesReceive;

    public void Show(int kind, int number)
    {
        imageReceive.sprite = spritesReceive[kind];
        imageReceive.SetNativeSize();
        numberReceive.text = "x" + number;
    }
}
