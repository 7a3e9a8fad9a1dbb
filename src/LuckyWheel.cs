using UnityEngine;

/// <summary>
/// The prize wheel: eight segments of 45 degrees. Segment i sits i × 45 degrees anticlockwise from
/// the pointer when the wheel is at rest at 0; a spin turns clockwise, slows down and stops with
/// the chosen segment at the pointer, then reports it through result.
/// </summary>
public class LuckyWheel : MonoBehaviour
{
    public delegate void EventResult(byte prize);
    public EventResult result;
    /// <summary>
    /// Seconds a spin lasts.
    /// </summary>
    public float duration = 4f;
    /// <summary>
    /// Full turns before the stop.
    /// </summary>
    public int turns = 5;
    private bool wheeling;
    private byte prize;
    private float angle;
    private float startAngle;
    private float endAngle;
    private float startTime;

    public void Spin()
    {
        if (wheeling)
        {
            return;
        }
        prize = (byte)Random.Range(0, 8);
        startAngle = angle;
        endAngle = -prize * 45f - 360f * turns;
        startTime = Time.time;
        wheeling = true;
        Controller.main.SoundLuckyWheel();
    }

    public bool IsWheeling()
    {
        return wheeling;
    }

    private void Update()
    {
        if (!wheeling)
        {
            return;
        }
        float t = Mathf.Clamp01((Time.time - startTime) / duration);
        // Eases out: fast at first, slowing to a stop.
        float eased = 1f - (1f - t) * (1f - t) * (1f - t);
        transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(startAngle, endAngle, eased));
        if (t >= 1f)
        {
            wheeling = false;
            angle = -prize * 45f;
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            if (result != null)
            {
                result(prize);
            }
        }
    }
}
