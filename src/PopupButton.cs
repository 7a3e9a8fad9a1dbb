/*
 * Drives the buttons on the level-complete popup. GotoMap closes the popup and returns to the
 * theme's map selection scene. Next advances to the following map, shows the next-target popup for
 * two seconds, and then opens GamePlay. If no map was loaded, it opens map selection instead. main
 * points at the most recently enabled instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupButton : MonoBehaviour
{
    public static PopupButton main;
    public Text textWinScore;
    public Text testBestScore;
    public Text textSerialMap;
    public Image[] imgStars;

    void OnEnable()
    {
        main = this;
    }
    public void GotoMap()
    {
        PopupController.Escape();
        SceneManager.LoadScene("MapChoose" + Controller.themesName);
    }

    public void Next()
    {
        Controller.main.SoundButton();
        // Pre-increment raises serialMap before the path is built: with serialMap 4, the path is
        // "Maps/map5" and serialMap stays 5.
        GameObjectBundle.map = Map.GetMap("Maps/map" + ++MapController.serialMap);
        GameController.main.StartCoroutine(WaitToNextScene());
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
    IEnumerator WaitToNextScene()
    {
        PopupController.ActivePopupShowNextTarget();
        PopupController.ClearStack();
        yield return new WaitForSeconds(2.0f);
        if (GameObjectBundle.map == null)
            SceneManager.LoadScene("MapChoose" + Controller.themesName);
        else
            SceneManager.LoadScene("GamePlay");

        PopupController.Escape();
    }
}
