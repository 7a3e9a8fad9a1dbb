/*
 * ESC destroys this popup's game object; Awake does nothing.
 */
using UnityEngine;

public class PopupEscape : EscapeController
{
    void Awake()
    {
    }

    void ESC()
    {
        Destroy(gameObject);
    }
}
