using UnityEngine;

/// <summary>
/// A booster shop popup: sells one booster for diamonds.
/// </summary>
public class PopupShopSupport : MonoBehaviour
{
    /// <summary>
    /// The booster sold, 1 to 4 (item1 to item4).
    /// </summary>
    public int serial;
    /// <summary>
    /// Price in diamonds.
    /// </summary>
    public int price;

    public void Buy()
    {
        // Refused with the out-of-diamond popup when short.
        if (!DataController.main.UpdateDiamond(-price))
        {
            return;
        }
        switch (serial)
        {
            case 1:
                DataController.main.item1++;
                break;
            case 2:
                DataController.main.item2++;
                break;
            case 3:
                DataController.main.item3++;
                break;
            case 4:
                DataController.main.item4++;
                break;
        }
        DataController.main.SaveSupportItem(serial == 1, serial == 2, serial == 3, serial == 4);
        DataController.main.ChangeAllText();
        PopupController.Close(gameObject);
    }
}
