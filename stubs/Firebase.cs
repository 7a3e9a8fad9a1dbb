// Stand-in for Firebase (app check and Analytics): a plain stand-in, not the real service.
// Dependencies are always Available; LogEvent keeps the event names in order in
// FirebaseAnalytics.events (tests read and clear it) and logs them.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing,
        UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther
    }

    public class FirebaseApp
    {
        /// <summary>A finished task: Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static List<string> events = new List<string>();

        public static void LogEvent(string name)
        {
            events.Add(name);
            Debug.Log("Analytics: " + name);
        }
    }
}
