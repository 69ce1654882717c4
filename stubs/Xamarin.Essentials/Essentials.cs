// Stand-in for the device side of Xamarin.Essentials: the network state comes from the
// NETWORK_ACCESS setting, and what a phone would open or compose is printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Platform
    {
        /// <summary>
        /// Does nothing here, while the real Init keeps the activity for later Essentials calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }

    public static class Connectivity
    {
        /// <summary>
        /// An unset or unparsable value gives Internet, and Enum.TryParse matches names
        /// case-sensitively.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            Enum.TryParse(Environment.GetEnvironmentVariable("NETWORK_ACCESS"), out NetworkAccess access) ? access : NetworkAccess.Internet;
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("open " + uri);
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("compose email to " + string.Join(", ", message.To));
            return Task.CompletedTask;
        }
    }
}
