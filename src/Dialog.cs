using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's toast. ShowText logs the message and, when a Dialog is in the scene, shows it for
/// showTime seconds.
/// </summary>
public class Dialog : MonoBehaviour
{
    public static Dialog main;
    public Text text;
    public float showTime = 2f;

    private void Awake()
    {
        main = this;
    }

    public static void ShowText(string text)
    {
        Debug.Log("Dialog: " + text);
        if (main)
        {
            main.text.text = text;
            main.StopAllCoroutines();
            main.StartCoroutine(main.Hide());
        }
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(showTime);
        text.text = "";
    }
}
