using UnityEngine;

/// <summary>
/// The start-up loading screen; Controller removes it when loading ends.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading main;

    private void Awake()
    {
        main = this;
    }
}
