using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per scene: opens that scene's popups from prefabs and closes them through the back stack
/// (EscapeController). Each popup prefab carries an EscapeController on its root.
/// </summary>
public class PopupController : MonoBehaviour
{
    public static PopupController main;
    /// <summary>
    /// Popup prefabs indexed by (int)PopupName; a scene may leave some empty.
    /// </summary>
    public GameObject[] popups;
    /// <summary>
    /// Parent of the opened popups; none puts them at the root.
    /// </summary>
    public Transform canvas;

    private static List<GameObject> openPopups = new List<GameObject>();
    private static List<PopupName> openNames = new List<PopupName>();

    /// <summary>
    /// The top popup that is open, or null when none is.
    /// </summary>
    public static GameObject currentActive
    {
        get
        {
            for (int i = openPopups.Count - 1; i >= 0; i--)
            {
                if (openPopups[i] && openPopups[i].activeInHierarchy)
                {
                    return openPopups[i];
                }
            }
            return null;
        }
    }

    private void Awake()
    {
        main = this;
    }

    private static GameObject Open(PopupName name)
    {
        if (!main)
        {
            Debug.Log("No popups in this scene: " + name);
            return null;
        }
        int index = (int)name;
        if (main.popups == null || index >= main.popups.Length || !main.popups[index])
        {
            Debug.Log("No popup " + name + " in this scene");
            return null;
        }
        GameObject popup = main.canvas ? Instantiate(main.popups[index], main.canvas) : Instantiate(main.popups[index]);
        // Drops the closed ones.
        for (int i = openPopups.Count - 1; i >= 0; i--)
        {
            if (!openPopups[i])
            {
                openPopups.RemoveAt(i);
                openNames.RemoveAt(i);
            }
        }
        openPopups.Add(popup);
        openNames.Add(name);
        return popup;
    }

    /// <summary>
    /// Closes the top popup and returns its name, or PopupName.none when none was open.
    /// </summary>
    public static PopupName Escape()
    {
        EscapeController[] stack = EscapeController.escapeObjects;
        // A popup that was deactivated is closed: forget it, so the back key reaches the next one.
        for (int i = 0; i < stack.Length; i++)
        {
            if (stack[i] && !stack[i].gameObject.activeInHierarchy)
            {
                stack[i] = null;
            }
        }
        for (int i = stack.Length - 1; i >= 0; i--)
        {
            if (stack[i])
            {
                PopupName name = PopupName.Other;
                int open = openPopups.IndexOf(stack[i].gameObject);
                if (open >= 0)
                {
                    name = openNames[open];
                    openPopups.RemoveAt(open);
                    openNames.RemoveAt(open);
                }
                EscapeController.EscapeCurrent();
                return name;
            }
        }
        return PopupName.none;
    }

    /// <summary>
    /// Closes this popup (from its own buttons).
    /// </summary>
    public static void Close(GameObject popup)
    {
        int open = openPopups.IndexOf(popup);
        if (open >= 0)
        {
            openPopups.RemoveAt(open);
            openNames.RemoveAt(open);
        }
        EscapeController escape = popup.GetComponent<EscapeController>();
        if (!escape)
        {
            Destroy(popup);
            return;
        }
        EscapeController[] stack = EscapeController.escapeObjects;
        for (int i = 0; i < stack.Length; i++)
        {
            if (stack[i] == escape)
            {
                stack[i] = null;
            }
        }
        escape.Escape();
    }

    /// <summary>
    /// Closes the most recent open popup of this name, if any.
    /// </summary>
    public static void Close(PopupName name)
    {
        for (int i = openPopups.Count - 1; i >= 0; i--)
        {
            if (openNames[i] == name && openPopups[i])
            {
                Close(openPopups[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Forgets every open popup without closing it (before a scene change).
    /// </summary>
    public static void ClearStack()
    {
        for (int i = 0; i < EscapeController.escapeObjects.Length; i++)
        {
            EscapeController.escapeObjects[i] = null;
        }
        EscapeController.popupActive = null;
        openPopups.Clear();
        openNames.Clear();
    }

    public static void ActivePopupOutOfDiamon()
    {
        Open(PopupName.OutOfDiamond);
    }

    /// <summary>
    /// kind 0 is diamonds, 1 to 4 the boosters.
    /// </summary>
    public static void ActivePopupReceive(int kind, int number)
    {
        GameObject popup = Open(PopupName.Receive);
        if (popup)
        {
            popup.GetComponent<PopupReceive>().Show(kind, number);
        }
    }

    public static void ActivePopupReceive1()
    {
        Open(PopupName.Receive1);
    }

    public static void ActivePopupReceive2()
    {
        Open(PopupName.Receive2);
    }

    public static void ActivePopupShop()
    {
        Open(PopupName.Shop);
    }

    public static void ActivePopupShopSp1()
    {
        Open(PopupName.ShopSp1);
    }

    public static void ActivePopupShopSp2()
    {
        Open(PopupName.ShopSp2);
    }

    public static void ActivePopupShopSp3()
    {
        Open(PopupName.ShopSp3);
    }

    public static void ActivePopupShopSp4()
    {
        Open(PopupName.ShopSp4);
    }

    public static void ActivePopupSetting()
    {
        Open(PopupName.Setting);
    }

    public static void ActivePopupQuitLevel()
    {
        Open(PopupName.QuitLevel);
    }

    public static void ActivePopupPause()
    {
        Open(PopupName.Pause);
    }

    public static void ActivePopupWin()
    {
        Open(PopupName.Win);
    }

    public static void ActivePopupOutOfMove()
    {
        Open(PopupName.OutOfMove);
    }

    public static void ActivePopupLevelFaiL()
    {
        Open(PopupName.LevelFail);
    }

    public static void ActivePopupOutOfLive()
    {
        Open(PopupName.OutOfLive);
    }

    public static void ActivePopupShowNextTarget()
    {
        Open(PopupName.ShowNextTarget);
    }
}
