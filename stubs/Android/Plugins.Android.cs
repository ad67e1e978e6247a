// Stand-in for the Android halves of the libraries RendaRen.Droid uses: Plugin.PushNotification's
// PushNotificationManager, Plugin.Permissions' PermissionsImplementation, Rg.Plugins.Popup's Popup.Init,
// FFImageLoading's CachedImageRenderer.Init, CarouselView's CarouselViewRenderer.Init (all inert), AndroidHUD's
// AndHUD (prints its text when shown and when dismissed) and the Xamarin.Firebase.Storage binding (stores and
// deletes the objects as files in one local folder: env RENDAREN_STORAGE, default ./var/storage).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.OS;

namespace Plugin.PushNotification
{
    public static class PushNotificationManager
    {
        /// <summary>Nothing is pushed here, so no intent carries a notification.</summary>
        public static void ProcessIntent(Intent intent, bool enableDelayedResponse = true) { }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Discards the results, unlike Plugin.Permissions, which uses them to complete its pending
        /// permission requests.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions,
            global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle) { }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static void Init() { }
    }
}

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear, Black }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        readonly object gate = new object();
        int shown;

        /// <summary>Is the HUD on screen, and with which text.</summary>
        public bool IsShowing { get; private set; }
        public string Text { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black,
            TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
        {
            int id;
            lock (gate) { id = ++shown; IsShowing = true; Text = status; }
            // Only prints the status, ignoring the progress, mask, click and cancel callbacks and
            // centring, whereas AndroidHUD draws a dialog.
            global::Android.StandIn.Print("AndHUD: " + status);
            if (timeout.HasValue)
                Task.Delay(timeout.Value).ContinueWith(_ => { if (shown == id) Dismiss(context); });
        }

        public void Dismiss(Context context = null)
        {
            lock (gate)
            {
                if (!IsShowing) return;
                IsShowing = false;
            }
            global::Android.StandIn.Print("AndHUD: dismissed (" + Text + ")");
        }
    }
}

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage Instance { get; } = new FirebaseStorage();

        /// <summary>gs://bucket/path or https://firebasestorage.googleapis.com/v0/b/bucket/o/path-encoded.</summary>
        public StorageReference GetReferenceFromUrl(string fullUrl)
        {
            var uri = new Uri(fullUrl);
            string path;
            if (uri.Scheme == "gs")
                path = Uri.UnescapeDataString(uri.AbsolutePath);
            else
            {
                var abs = uri.AbsolutePath;
                var o = abs.IndexOf("/o/", StringComparison.Ordinal);
                if (!abs.StartsWith("/v0/b/", StringComparison.Ordinal) || (o < 0 && !abs.EndsWith("/o", StringComparison.Ordinal)))
                    throw new ArgumentException("The storage Uri could not be parsed.", nameof(fullUrl));
                path = o < 0 ? "" : Uri.UnescapeDataString(abs.Substring(o + 3));
            }
            return new StorageReference(path);
        }
    }

    public class StorageReference
    {
        internal StorageReference(string path)
        {
            var parts = path.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Any(p => p == "." || p == "..")) throw new ArgumentException("Invalid storage path: " + path);
            Path = string.Join("/", parts);
        }

        /// <summary>The object's path in the bucket, e.g. "Ilan/12_1_x.jpg".</summary>
        public string Path { get; }
        /// <summary>The file that holds the object.</summary>
        public string File => System.IO.Path.Combine(global::Android.StandIn.StorageDir, Path.Replace('/', System.IO.Path.DirectorySeparatorChar));

        public StorageReference Child(string pathString) => new StorageReference(Path + "/" + pathString);

        /// <summary>
        /// Writes the file at once and returns nothing, whereas the Firebase binding's PutBytes
        /// returns an UploadTask that finishes later.
        /// </summary>
        public void PutBytes(byte[] bytes)
        {
            if (Path.Length == 0) throw new InvalidOperationException("Cannot upload to the root of the bucket.");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(File));
            System.IO.File.WriteAllBytes(File, bytes);
        }

        public void Delete()
        {
            // A missing object is ignored here, whereas Firebase Storage's Delete fails with an
            // object-not-found error.
            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
        }
    }
}
