/*
 * Makes a world-space collider act as a touch button. A press arms it only when the first touch is
 * not over a UI element. Hovering over UI, having no touch, or leaving the collider disarms it.
 * Releasing the press calls onClick only while the button is armed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonOnCamera : MonoBehaviour
{
    public Event onClick;
    public bool canClick;
    public SpriteRenderer[] stars;
    private void OnMouseUp()
    {
        if (canClick && onClick != null)
        {
            onClick();
        }
    }
    private void OnMouseDown()
    {
        if (Input.touchCount > 0 && !EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
        {
            canClick = true;
        }
    }
    private void OnMouseOver()
    {
        if (Input.touchCount == 0 || EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
        {
            canClick = false;
        }
    }
    private void OnMouseExit()
    {
        canClick = false;
    }
}
