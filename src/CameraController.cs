/*
 * Sizes the main orthographic camera so that a fixed half-width (setByWidth) or a fixed
 * half-height (size) holds on any screen ratio. It then rescales each listed transform by how far
 * the visible width or height differs from the reference 800×1280 layout. The component also runs
 * in edit mode, and SetSize is public, so it can be called again after Start.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class CameraController : MonoBehaviour
{
    public Vector2 followScreenSize = new Vector2(800, 1280);

    public float size;
    public bool setByWidth;
    public Transform[] tfms;
    public bool[] setTfmByWidth;

    private float width;
    private float height;
    #region MonoBehavior
    private void Start()
    {
        SetSize();
    }
    #endregion
    #region Action
    public static float SetWidthCamera(float halfSize)
    {
        // Converts a half-width into the matching orthographic size (half-height). On a 1080×1920
        // screen, a half-width of 5 gives 1920/1080×5 ≈ 8.89.
        return ((float)Screen.height) / Screen.width * halfSize;
    }
    public void SetSize()
    {
        if (setByWidth)
        {
            height = SetWidthCamera(size);
            Camera.main.orthographicSize = height;
            width = size;
        }
        else
        {
            height = size;
            Camera.main.orthographicSize = height;
            width = Camera.main.orthographicSize * Screen.width / Screen.height;
        }

        // The flag array is matched to tfms.Length before the loop indexes both with the same i.
        setTfmByWidth = Handle.ResizeArray(setTfmByWidth, tfms.Length);

        // Compares the visible half-width with the half-width the 800×1280 ratio would give at
        // this height. With setByWidth, size 5 on 1080×1920 gives 5/(8.89×0.625) = 0.9.
        float scaleX = width / (Camera.main.orthographicSize * followScreenSize.x / followScreenSize.y);
        // Always 1, because both branches set the orthographic size to height.
        float scaleY = height / Camera.main.orthographicSize;
        
        Vector2 scale = Vector2.zero;

        for (int i = 0; i < tfms.Length; i++)
        {
            // Empty entries in tfms are skipped.
            if (tfms[i])
            {
                if (setTfmByWidth[i])
                {
                    scale.x = scale.y = scaleX;
                    tfms[i].transform.localScale = scale;
                }
                else
                {
                    scale.x = scale.y = scaleY;
                    tfms[i].transform.localScale = scale;
                }
            }
        }
    }
    #endregion
}
