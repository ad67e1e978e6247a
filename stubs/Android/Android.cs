// Stand-in for the Android OS and its Mono.Android bindings (Android.App, .Content, .OS, .Runtime, .Telephony, .Net,
// .Graphics, .Views, .Widget) and the support-library bindings (Android.Support.V7.App, Android.Support.Design) that
// RendaRen.Droid calls. A stand-in device answers Build/TelephonyManager; SharedPreferences live in a file under the
// app's data folder; bitmaps are decoded, scaled and compressed by System.Drawing; StartActivity prints the intent.
// Views are inert holders of what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android
{
    /// <summary>The stand-in's folders and console output.</summary>
    internal static class StandIn
    {
        /// <summary>The app's data folder (env RENDAREN_DATA, default ./var/data).</summary>
        public static string DataDir => Folder("RENDAREN_DATA", "var/data");
        /// <summary>The Firebase Storage bucket's folder (env RENDAREN_STORAGE, default ./var/storage).</summary>
        public static string StorageDir => Folder("RENDAREN_STORAGE", "var/storage");

        static string Folder(string env, string fallback)
        {
            var dir = Environment.GetEnvironmentVariable(env);
            return Path.GetFullPath(string.IsNullOrEmpty(dir) ? fallback : dir);
        }

        static readonly object outLock = new object();
        public static void Print(string text) { lock (outLock) Console.Out.WriteLine(text); }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed class Resource
    {
        public sealed class Color { public const int Transparent = 17170445; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>An activity. The launcher drives its life cycle (Perform*), as the OS does.</summary>
    public class Activity : Android.Content.Context
    {
        public Android.Content.Intent Intent { get; internal set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        /// <summary>The stand-in device grants every permission; the answer arrives later on the main thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // This stub grants every permission without asking. Android instead prompts the user
            // for dangerous permissions such as camera and phone state, and reports Denied when
            // the user refuses.
            var granted = permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray();
            MainThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Launcher.ActivityFinished(this);
        }

        internal void PerformCreate(Android.OS.Bundle bundle) => OnCreate(bundle);
        internal void PerformStart() { OnStart(); OnResume(); }
        internal void PerformStop() { OnPause(); OnStop(); }
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }

    [Flags]
    public enum ActivityFlags
    {
        NewDocument = 0x00080000,
        MultipleTask = 0x08000000,
        NoHistory = 0x40000000,
    }

    public class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";

        public virtual Context ApplicationContext => AppContext;
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        static readonly Context AppContext = new Context();

        /// <summary>
        /// Only the phone service is known in this stub, and any other name gives null. Android
        /// returns a service for each of its standard names.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == TelephonyService ? new Android.Telephony.TelephonyManager() : null;

        /// <summary>Prints the intent that would be started and records it (Launcher.StartedIntents).</summary>
        public void StartActivity(Intent intent)
        {
            // Nothing is launched here: the intent is only recorded and printed. Android resolves
            // the intent and opens a matching activity, or throws ActivityNotFoundException when
            // none exists.
            Android.App.Launcher.RecordIntent(intent);
            StandIn.Print("StartActivity: " + intent);
        }

        /// <summary>Android keeps them in shared_prefs/&lt;name&gt;.xml of the app's data folder; so does this.</summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(StandIn.DataDir, "shared_prefs", name + ".xml"));
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public IReadOnlyDictionary<string, object> Extras => extras;

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { extras[name] = value; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public override string ToString()
        {
            var parts = new List<string> { "act=" + Action };
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (extras.Count > 0)
                parts.Add("extras={" + string.Join(", ", extras.Select(e =>
                    e.Key + "=" + (e.Value is string[] a ? "[" + string.Join(", ", a) + "]" : e.Value))) + "}");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>A preferences file in Android's format: &lt;map&gt;&lt;string name="k"&gt;v&lt;/string&gt;&lt;/map&gt;.</summary>
    sealed class SharedPreferences : ISharedPreferences
    {
        static readonly object fileLock = new object();
        readonly string file;

        public SharedPreferences(string file) { this.file = file; }

        public string GetString(string key, string defValue) =>
            Read().TryGetValue(key, out var v) && v != null ? v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        Dictionary<string, string> Read()
        {
            lock (fileLock)
            {
                if (!File.Exists(file)) return new Dictionary<string, string>();
                // Only string entries are read. Int, boolean or other typed entries in a file
                // written by Android are dropped, and the next commit rewrites the file without
                // them. Android keeps entries of every type.
                return XDocument.Load(file).Root.Elements("string")
                    .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            }
        }

        void Apply(List<KeyValuePair<string, string>> changes)
        {
            lock (fileLock)
            {
                var map = Read();
                foreach (var c in changes)
                    if (c.Value == null) map.Remove(c.Key); else map[c.Key] = c.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XElement("map", map.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value))));
                var tmp = file + ".tmp";
                using (var w = new StreamWriter(tmp, false, new System.Text.UTF8Encoding(false))) doc.Save(w);
                if (File.Exists(file)) File.Delete(file);
                File.Move(tmp, file);
            }
        }

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<KeyValuePair<string, string>> changes = new List<KeyValuePair<string, string>>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add(new KeyValuePair<string, string>(key, value)); return this; }
            public ISharedPreferencesEditor Remove(string key) { changes.Add(new KeyValuePair<string, string>(key, null)); return this; }
            /// <summary>
            /// Always returns true in this stub, and a failed write throws instead. Android's
            /// commit returns false when writing fails.
            /// </summary>
            public bool Commit() { prefs.Apply(changes); changes.Clear(); return true; }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    /// <summary>The APK's assets. Fonts are not drawn on the text screen, so nothing is read from here.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager() { }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { M = 23, O = 26 }

    /// <summary>The stand-in device: an Android 8.0 emulator.</summary>
    public static class Build
    {
        public static string Manufacturer => "Google";
        public static string Model => "Android SDK built for x86";

        public static class VERSION
        {
            /// <summary>
            /// The API level is fixed at 26, so any SdkInt comparison against M or O always takes
            /// the Oreo-and-later path.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Telephony
{
    /// <summary>The stand-in device's phone identity (the emulator's IMEI and SIM serial).</summary>
    public sealed class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        /// <summary>
        /// These fixed identifiers are returned with no permission check. On Android these getters
        /// throw SecurityException unless READ_PHONE_STATE is granted.
        /// </summary>
        public string DeviceId => "358240051111110";
        public string SimSerialNumber => "89014103211118510720";
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
        public override string ToString() => text;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0);
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        public static implicit operator int(Color c) => c.ToArgb();
        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    /// <summary>A font; the text screen does not draw it, so only the asset's name is kept.</summary>
    public sealed class Typeface : Java.Lang.Object
    {
        Typeface(string asset) { Asset = asset; }
        public string Asset { get; }
        /// <summary>
        /// No asset is opened, so a wrong font path still yields a Typeface. Android throws a
        /// RuntimeException for a font asset it cannot find.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path);
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public Style PaintStyle { get; private set; } = Style.Fill;
        public void SetStyle(Style style) { PaintStyle = style; }

        public sealed class Style : Java.Lang.Object
        {
            readonly string name;
            Style(string name) { this.name = name; }
            public static readonly Style Fill = new Style("FILL");
            public static readonly Style Stroke = new Style("STROKE");
            public override string ToString() => name;
        }
    }

    /// <summary>A bitmap held by System.Drawing (libgdiplus).</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        System.Drawing.Bitmap image;
        internal Bitmap(System.Drawing.Bitmap image) { this.image = image; }

        System.Drawing.Bitmap Image => image ?? throw new InvalidOperationException("Can't call on a recycled bitmap");
        public int Width => Image.Width;
        public int Height => Image.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0) throw new ArgumentException("width and height must be > 0");
            var scaled = new System.Drawing.Bitmap(dstWidth, dstHeight);
            using (var g = System.Drawing.Graphics.FromImage(scaled))
            {
                g.InterpolationMode = filter ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic
                                             : System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.DrawImage(src.Image, new System.Drawing.Rectangle(0, 0, dstWidth, dstHeight));
            }
            return new Bitmap(scaled);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var jpeg = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders()
                .First(c => c.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);
            using (var ps = new System.Drawing.Imaging.EncoderParameters(1))
            {
                // Quality is clamped to 0–100 and the output is always JPEG. Android throws
                // IllegalArgumentException for a quality outside that range.
                ps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality,
                    (long)Math.Max(0, Math.Min(100, quality)));
                Image.Save(stream, jpeg, ps);
            }
            return true;
        }

        public void Recycle() { image?.Dispose(); image = null; }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat() { }
            public static readonly CompressFormat Jpeg = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InPurgeable { get; set; }
        }

        /// <summary>Decodes with System.Drawing; null when the bytes are no picture (as on Android).</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            try
            {
                using (var ms = new MemoryStream(data, offset, length))
                using (var img = System.Drawing.Image.FromStream(ms))
                    return new Bitmap(new System.Drawing.Bitmap(img));
            }
            catch (ArgumentException) { return null; }
            catch (OutOfMemoryException) { return null; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape s) { Shape = s; }
        public Shapes.Shape Shape { get; }
        public Android.Graphics.Paint Paint { get; } = new Android.Graphics.Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }
    public class RectShape : Shape { }
}

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action) { ActionMasked = action; }
        public MotionEventActions ActionMasked { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public ViewGroup Parent { get; internal set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        /// <summary>
        /// Touch events always return false here and reach no handler. Android passes the event on
        /// to the view's listeners and onTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => false;
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        protected ViewGroup(Android.Content.Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            child.LayoutParameters = child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Android.Content.Context context) : base(context) { }

        public string Hint { get; set; }
        public Android.Graphics.Color HintTextColor { get; private set; }
        public Android.Graphics.Typeface Typeface { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;

        public void SetHintTextColor(Android.Graphics.Color color) { HintTextColor = color; }
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
    }

    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }

    public class ListView : ViewGroup
    {
        public ListView(Android.Content.Context context) : base(context) { }

        public int Selector { get; private set; }
        public Android.Graphics.Color CacheColorHint { get; set; }
        public void SetSelector(int resID) { Selector = resID; }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Android.Content.Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace Android.Support.V7.View.Menu
{
    public class MenuItemImpl : Java.Lang.Object
    {
        public bool IsChecked { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    public class BottomNavigationView : Android.Views.ViewGroup
    {
        public BottomNavigationView(Android.Content.Context context) : base(context) { }
    }
}

namespace Android.Support.Design.Internal
{
    public class BottomNavigationMenuView : Android.Views.ViewGroup
    {
        public BottomNavigationMenuView(Android.Content.Context context) : base(context) { }
        /// <summary>
        /// Does nothing in this stub. In the support library, this call refreshes the item views
        /// from the menu's current state.
        /// </summary>
        public void UpdateMenuView() { }
    }

    public class BottomNavigationItemView : Android.Views.ViewGroup
    {
        public BottomNavigationItemView(Android.Content.Context context) : base(context) { }

        public Android.Support.V7.View.Menu.MenuItemImpl ItemData { get; } = new Android.Support.V7.View.Menu.MenuItemImpl();
        public bool ShiftingMode { get; private set; }
        public bool Checked { get; private set; }

        public void SetShiftingMode(bool enabled) { ShiftingMode = enabled; }
        public void SetChecked(bool isChecked) { Checked = isChecked; ItemData.IsChecked = isChecked; }
    }
}
