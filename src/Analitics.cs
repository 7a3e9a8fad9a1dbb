/*
 * Sends a named event to Firebase Analytics and discards any exception the logging call throws.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase;

public class Analitics
{

    public static void SendEvent(string name)
    {
        try
        {
            FirebaseAnalytics.LogEvent(name);
        }
        catch { }
    }

}
