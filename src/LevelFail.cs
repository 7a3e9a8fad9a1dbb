/*
 * Handles the failed-level popup's buttons. Retry reloads the current map when lives remain, or
 * opens the out-of-lives popup when none do. Escape returns to the current theme's map selection
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelFail : MonoBehaviour
{
    public void Retry()
    {
        if (DataController.main.live > 0)
        {
            GameObjectBundle.map = Map.GetMap("Maps/map" + MapController.serialMap);
            // The coroutine runs on GameController.main instead of on this popup component.
            GameController.main.StartCoroutine(WaitToShowTarget());
        }
        else PopupController.ActivePopupOutOfLive();
    }

    IEnumerator WaitToShowTarget()
    {
        PopupController.ActivePopupShowNextTarget();
        PopupController.ClearStack();
        yield return new WaitForSeconds(2.0f);
        // A non-additive LoadScene takes effect at the end of the frame, so the Escape call below
        // still runs in the current scene.
        SceneManager.LoadScene("GamePlay");
        PopupController.Escape();
    }

    public void Escape()
    {
        SceneManager.LoadScene("MapChoose" + Controller.themesName);
    }
}
