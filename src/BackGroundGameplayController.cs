/*
 * Applies the selected theme to the gameplay screen at start. The static theme name is turned into
 * an index, and that index picks the camera background color and bar colors from
 * ColorController.main. The same index picks the target and score bar sprites and the background
 * prefab from Controller.main.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGroundGameplayController : MonoBehaviour
{
    public RawImage imgTopBar;
    public RawImage imgBottomBar;
    public Image imgTargetBar;
    public Image imgScoreBar;
    public Image imgSupportItemBar;
    private void Start()
    {
        // Index 0 is the fallback for any theme name not listed. The default "Ocean" gives 5, so
        // every array indexed here needs at least six entries.
        int seriBackground = 0;

        switch (Controller.themesName)
        {
            case "Candy":
                seriBackground = 1;
                break;
            case "Farm":
                seriBackground = 2;
                break;
            case "Galaxy":
                seriBackground = 3;
                break;
            case "Garden":
                seriBackground = 4;
                break;
            case "Ocean":
                seriBackground = 5;
                break;
        }
        Camera.main.backgroundColor = ColorController.main.gamePlayBackgroundColors[seriBackground];
        imgTopBar.color = imgBottomBar.color = ColorController.main.gamePlayBarColors[seriBackground];
        imgTargetBar.sprite = Controller.main.spriteGamePlayTargetBar[seriBackground];
        imgScoreBar.sprite = Controller.main.spriteGamePlayCoreBar[seriBackground];
        Instantiate(Controller.main.rendersBackground[seriBackground]);
    }
}
