/*
 * Tracks which escape-aware objects are showing, so a back action can close the most recent one.
 * Enabling an object registers it in the shared 20-slot escapeObjects array. EscapeCurrent scans
 * from the top for the last entry still active, runs its Escape and clears the slot. Escape and
 * Hide unlink the object from its back/next neighbours, then destroy or deactivate it according to
 * its flags. Escape also clears popupActive when it points here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EscapeController : MonoBehaviour
{
    public static EscapeController[] escapeObjects = new EscapeController[20];
    public bool isPopup;
    public bool isDeactive;
    public bool isDestroy;
    public UnityEvent escapeEvent;
    public static EscapeController popupActive;
    public static EscapeController currentOrder;
    [HideInInspector]
    public EscapeController next;
    [HideInInspector]
    public EscapeController back;
    [HideInInspector]
    public EscapeController stackOrder;
    private void OnEnable()
    {
        Set();
    }
    public void Set()
    {
        if (isPopup)
        {
            popupActive = this;
        }
        int i;
        int newCurrent = 0;
        bool changed = false;

        // Finds the first empty or inactive slot, then moves each later active entry down into the
        // following slots, so this object lands right after the active entries. For example, [A,
        // null, B] with A and B active moves B to slot 1 and puts this object in slot 2.
        for (i = 0; i < escapeObjects.Length; i++)
        {
            if (changed)
            {
                if (escapeObjects[i] && escapeObjects[i].gameObject.activeInHierarchy)
                {
                    escapeObjects[newCurrent++] = escapeObjects[i];
                    escapeObjects[i] = null;
                }
            }
            else
            {
                if (escapeObjects[i] == null || !escapeObjects[i].gameObject.activeInHierarchy)
                {
                    changed = true;
                    newCurrent = i;
                }
            }
        }
        // If no gap was found, newCurrent stays 0 and slot 0 is overwritten.
        escapeObjects[newCurrent] = this;
    }
    public void Escape()
    {
        if (Controller.main)
        {
            Controller.main.SoundButton();
        }
        if (back)
        {
            back.next = next;
        }
        if (next)
        {
            next.back = back;
        }
        
        if (popupActive == this)
        {
            popupActive = null;
        }
        // The event runs before the object is destroyed or deactivated.
        if (escapeEvent != null)
        {
            escapeEvent.Invoke();
        }
        if (isDestroy)
        {
            Destroy(gameObject);
        }
        else if (isDeactive)
        {
            gameObject.SetActive(false);
        }
        
    }
    /// <summary>
    /// Does the same unlinking and removal as Escape, but without the button sound, the popupActive
    /// reset or escapeEvent.
    /// </summary>
    public void Hide()
    {
        if (back)
        {
            back.next = next;
        }
        if (next)
        {
            next.back = back;
        }
        if (isDestroy)
        {
            Destroy(gameObject);
        }
        else if (isDeactive)
        {
            gameObject.SetActive(false);
        }
    }

    public void Destroy ()
    {
        Destroy(gameObject);
    }
    public void DeactiveGameObject()
    {
        gameObject.SetActive(false);
    }
    public static void EscapeCurrent ()
    {
        // Searches from the top so the most recent entry still shown closes first, and the slot
        // is cleared after Escape runs.
        for(int i = escapeObjects.Length -1; i>= 0;i--)
        {
            if (escapeObjects[i] && escapeObjects[i].gameObject.activeInHierarchy)
            {
                escapeObjects[i].Escape();
                escapeObjects[i] = null;
                return;
            }
        }
    }
}
