// Stand-in of Microsoft.AppCenter (SDK start), Microsoft.AppCenter.Analytics (events) and
// Microsoft.AppCenter.Crashes (crash and error reporting): nothing is sent anywhere; a reported error is
// written to standard error, and events are kept in Analytics.Events.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }
        public static void Start (string appSecret, params Type[] services) => Configured = true;
        public static void Configure (string appSecret) => Configured = true;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, string> properties)> Events = new List<(string, IDictionary<string, string>)> ();
        public static void TrackEvent (string name, IDictionary<string, string> properties = null) { lock (Events) Events.Add ((name, properties)); }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var extra = properties == null ? "" : " " + string.Join(", ", properties);
            Console.Error.WriteLine("AppCenter error: " + exception?.GetType().Name + ": " + exception?.Message + extra);
        }
    }
}
