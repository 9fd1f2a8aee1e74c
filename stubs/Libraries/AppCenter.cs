// Stand-in of Microsoft.AppCenter.Crashes (crash and error reporting): a reported error is written to standard error.
using System;
using System.Collections.Generic;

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
