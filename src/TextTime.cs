using UnityEngine;

public static class TextTime
{
    /// <summary>
    /// Seconds as "m:ss" (whole seconds, rounded down), never below "0:00": 75.4 is "1:15".
    /// </summary>
    public static string ShowTimeMinute(float seconds)
    {
        int total = Mathf.FloorToInt(seconds);
        if (total < 0)
        {
            total = 0;
        }
        return total / 60 + ":" + (total % 60).ToString("00");
    }
}
