/*
 * Holds the palette and recolors shared materials. Start publishes the instance as main, takes
 * dotNatureColors as the current dot palette and copies it onto colorMaterials. SetColor and
 * SetCrashColor map a Spot value to a palette slot and write that color to the materials.
 * SetCurrentColor only swaps the palette; colorMaterials keep their colors until SetColorMaterials
 * runs again.
 */
using UnityEngine;
public class ColorController : MonoBehaviour
{
    /// <summary>
    /// Null until this component's Start has run.
    /// </summary>
    public static ColorController main;
    public Color colorDark;
    public Color[] dotNatureColors;
    public Color[] gamePlayBackgroundColors;
    public Color[] gamePlayBarColors;
    public Material ringMaterial;
    public Material crashMaterial;
    public Material[] colorMaterials;
    /// <summary>
    /// Holds a reference to the palette array, either the inspector array or the one given to
    /// SetCurrentColor.
    /// </summary>
    private Color[] currentDotColors;
    private void Start()
    {
        main = this;
        currentDotColors = dotNatureColors;
        SetColorMaterials();
    }
    /// <summary>
    /// Palette slots run blue, green, purple, red, white, yellow at indices 0–5. Any other Spot
    /// leaves both materials unchanged. Every renderer that uses these materials changes color
    /// along with them.
    /// </summary>
    public void SetColor(Spot spot)
    {
        switch (spot)
        {
            case Spot.blue:
                ringMaterial.color = crashMaterial.color = currentDotColors[0];
                break;
            case Spot.green:
                ringMaterial.color = crashMaterial.color = currentDotColors[1];
                break;
            case Spot.purple:
                ringMaterial.color = crashMaterial.color = currentDotColors[2];
                break;
            case Spot.red:
                ringMaterial.color = crashMaterial.color = currentDotColors[3];
                break;
            case Spot.white:
                ringMaterial.color = crashMaterial.color = currentDotColors[4];
                break;
            case Spot.yellow:
                ringMaterial.color = crashMaterial.color = currentDotColors[5];
                break;
        }
    }

    /// <summary>
    /// Uses the same slot mapping as SetColor, but leaves the ring material unchanged.
    /// </summary>
    public void SetCrashColor(Spot spot)
    {

        switch (spot)
        {
            case Spot.blue:
                crashMaterial.color = currentDotColors[0];
                break;
            case Spot.green:
                crashMaterial.color = currentDotColors[1];
                break;
            case Spot.purple:
                crashMaterial.color = currentDotColors[2];
                break;
            case Spot.red:
                crashMaterial.color = currentDotColors[3];
                break;
            case Spot.white:
                crashMaterial.color = currentDotColors[4];
                break;
            case Spot.yellow:
                crashMaterial.color = currentDotColors[5];
                break;
        }
    }

    public void SetCurrentColor(Color[] colors)
    {
        currentDotColors = colors;
    }
    public void SetColorMaterials() {
           // Material i takes palette color i, so the palette needs at least as many entries as
           // colorMaterials.
           for (int i = 0; i < colorMaterials.Length; i++) {
            colorMaterials[i].color = currentDotColors[i];
           }
    }
}
