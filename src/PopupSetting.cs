using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound and music switches, saved in PlayerPrefs (on by default).
/// </summary>
public class PopupSetting : MonoBehaviour
{
    /// <summary>
    /// Shown white when on, dimmed when off.
    /// </summary>
    public Image imageSound;
    public Image imageMusic;
    private static readonly Color colorOff = new Vector4(0.4f, 0.4f, 0.4f, 1f);

    private void OnEnable()
    {
        Show();
    }

    public static bool CheckSound()
    {
        return !PlayerPrefs.HasKey("Sound") || PlayerPrefs.GetInt("Sound") == 1;
    }

    public static bool CheckMusic()
    {
        return !PlayerPrefs.HasKey("Music") || PlayerPrefs.GetInt("Music") == 1;
    }

    public void SwitchSound()
    {
        bool on = !CheckSound();
        PlayerPrefs.SetInt("Sound", on ? 1 : 0);
        Controller.main.SwitchSound(on);
        Show();
    }

    public void SwitchMusic()
    {
        bool on = !CheckMusic();
        PlayerPrefs.SetInt("Music", on ? 1 : 0);
        if (!on)
        {
            Controller.main.TurnOffMusic();
        }
        // Switching on resumes the last track.
        Controller.main.SwitchMusic(on);
        Show();
    }

    private void Show()
    {
        imageSound.color = CheckSound() ? Color.white : colorOff;
        imageMusic.color = CheckMusic() ? Color.white : colorOff;
    }
}
