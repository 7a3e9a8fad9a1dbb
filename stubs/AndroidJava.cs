// Stand-in for Unity's Android bridge (AndroidJavaClass / AndroidJavaObject): a plain stand-in,
// not the real bridge. It knows only the Intent share calls the game makes: an intent keeps
// setAction, setType and putExtra; createChooser wraps an intent with a title; startActivity on
// the current activity records the intent in AndroidJavaObject.startedActivities and logs
// "startActivity <action> <type> <extras>". AndroidJavaObject.Reset() clears the record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>One startActivity call: the intent's action, type and extras, and the chooser title.</summary>
        public class StartedActivity
        {
            public string action;
            public string type;
            public Dictionary<string, object> extras;
            public string chooserTitle;
        }

        public static List<StartedActivity> startedActivities = new List<StartedActivity>();

        private static readonly Dictionary<string, string> intentFields = new Dictionary<string, string>
        {
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "EXTRA_EMAIL", "android.intent.extra.EMAIL" },
        };

        public readonly string className;
        // Intent state.
        public string action;
        public string type;
        public Dictionary<string, object> extras = new Dictionary<string, object>();
        // Chooser state: the wrapped intent and the title.
        public AndroidJavaObject chooserIntent;
        public string chooserTitle;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string method, params object[] args)
        {
            Call<AndroidJavaObject>(method, args);
        }

        /// <summary>setAction, setType and putExtra return this intent; startActivity records and logs.</summary>
        public T Call<T>(string method, params object[] args)
        {
            switch (method)
            {
                case "setAction": action = (string)args[0]; break;
                case "setType": type = (string)args[0]; break;
                case "putExtra": extras[(string)args[0]] = args[1]; break;
                case "startActivity": StartActivity((AndroidJavaObject)args[0]); return default(T);
                default: throw new NotSupportedException("AndroidJavaObject stand-in: no method " + method);
            }
            return (T)(object)this;
        }

        /// <summary>Intent's ACTION_SEND and EXTRA_* names, and UnityPlayer's currentActivity.</summary>
        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            return (T)(object)intentFields[field];
        }

        /// <summary>Only Intent.createChooser(intent, title).</summary>
        public T CallStatic<T>(string method, params object[] args)
        {
            if (method != "createChooser")
                throw new NotSupportedException("AndroidJavaObject stand-in: no static method " + method);
            AndroidJavaObject chooser = new AndroidJavaObject("android.content.Intent");
            chooser.chooserIntent = (AndroidJavaObject)args[0];
            chooser.chooserTitle = (string)args[1];
            return (T)(object)chooser;
        }

        public static void Reset()
        {
            startedActivities.Clear();
        }

        private static void StartActivity(AndroidJavaObject started)
        {
            AndroidJavaObject intent = started.chooserIntent ?? started;
            startedActivities.Add(new StartedActivity
            {
                action = intent.action,
                type = intent.type,
                extras = new Dictionary<string, object>(intent.extras),
                chooserTitle = started.chooserTitle,
            });
            string extras = string.Join("; ", intent.extras.Select(e =>
                e.Key + "=" + (e.Value is string[] list ? string.Join(",", list) : e.Value)));
            Debug.Log("startActivity " + intent.action + " " + intent.type + " " + extras);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
