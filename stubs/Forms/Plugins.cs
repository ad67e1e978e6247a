// Stand-ins for the Forms plugins that no registry here serves: Plugin.Connectivity (the real network
// state), Plugin.PushNotification (a stand-in token; nothing is pushed), Plugin.Media (the gallery and the
// camera hand back a picture file that the person at the screen names), Plugin.Share (prints what is
// shared), DLToolkit's FlowListView.Init and Firebase.Xamarin.Database's FirebaseClient (only constructed).
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public class ConnectivityImplementation
    {
        /// <summary>
        /// True whenever the machine has any network interface at all, unlike the plugin, which
        /// reports whether the device actually has a connection.
        /// </summary>
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable() || NetworkInterface.GetAllNetworkInterfaces().Length > 0;
    }

    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }
}

namespace Plugin.PushNotification
{
    public class PushNotificationTokenEventArgs : EventArgs
    {
        public PushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs { }

    public class PushNotificationResponseEventArgs : EventArgs { }

    public delegate void PushNotificationTokenEventHandler(object source, PushNotificationTokenEventArgs e);
    public delegate void PushNotificationDataEventHandler(object source, PushNotificationDataEventArgs e);
    public delegate void PushNotificationResponseEventHandler(object source, PushNotificationResponseEventArgs e);

    public class PushNotificationImplementation
    {
        /// <summary>
        /// The token is a fixed string, and none of the three events below is ever raised here,
        /// unlike the plugin, which raises them on a token refresh and on notifications.
        /// </summary>
        public string Token { get; } = "stand-in-token";
        public event PushNotificationTokenEventHandler OnTokenRefresh;
        public event PushNotificationDataEventHandler OnNotificationReceived;
        public event PushNotificationResponseEventHandler OnNotificationOpened;
    }

    public static class CrossPushNotification
    {
        public static PushNotificationImplementation Current { get; } = new PushNotificationImplementation();
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public class MediaImplementation
    {
        /// <summary>Asks the person at the screen for a picture file: (what is asked, e.g. "Galerie") → path, or null.</summary>
        public static Func<string, Task<string>> DateiFragen = soru => Task.FromResult<string>(null);

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// The options are ignored, so the picture is neither resized nor recompressed as the
        /// plugin would do.
        /// </summary>
        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Dosya(await DateiFragen("Galerie"));

        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Dosya(await DateiFragen("Kamera"));

        static MediaFile Dosya(string yol) => string.IsNullOrEmpty(yol) || !File.Exists(yol) ? null : new MediaFile(yol);
    }

    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions { }
}

namespace Plugin.Share
{
    using Plugin.Share.Abstractions;

    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            // The Url and the options are ignored, and true is returned every time.
            Console.WriteLine("[Teilen] " + message.Title + ": " + message.Text);
            return Task.FromResult(true);
        }
    }

    public static class CrossShare
    {
        public static bool IsSupported => true;
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }
}

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : Xamarin.Forms.ListView
    {
        public static void Init() { }
    }
}

namespace Firebase.Xamarin.Database
{
    public class FirebaseClient
    {
        public FirebaseClient(string baseUrl) { BaseUrl = baseUrl; }
        public string BaseUrl { get; }
    }
}
