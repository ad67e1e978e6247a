// Stand-in for Xamarin.Forms.Platform.Android (the Android platform of Xamarin.Forms 5.0.0.2662, whose DLL needs
// Mono.Android): Forms.Init (platform services with a real main thread, RuntimePlatform "Android", registration of
// [assembly: Dependency] and [assembly: ExportRenderer]), Forms.Context, FormsAppCompatActivity, ExportRendererAttribute,
// the renderer bases, ToAndroid, and the platform's page handling: pages become IsPlatformEnabled and get
// Appearing/Disappearing as they are shown and hidden, and DisplayAlert/DisplayActionSheet open a Dialog that prints
// itself and is answered by a pluggable Dialog.Handler (default: the cancel button, else the first one).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = global::Android.Content.Context;
using MainThread = global::Android.App.MainThread;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(EntryRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(EditorRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Label), typeof(LabelRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ListViewRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }

    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static AContext Context { get; private set; }
        public static void Init(AContext activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            global::Android.App.Launcher.LoadAppAssemblies();
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone in this stub, whereas Xamarin.Forms on Android can choose
            // Tablet from the device's screen configuration.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.ExtraAssemblies = new[] { activity.GetType().Assembly, typeof(Forms).Assembly };
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HashSet<Timer> timers = new HashSet<Timer>();

            public bool IsInvokeRequired => MainThread.IsInvokeRequired;
            /// <summary>
            /// The theme is fixed to Light in this stub, unlike Xamarin.Forms on Android, which
            /// reports Dark when the device is in night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);
            public Ticker CreateTicker() => new AndroidTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                Task.Run(() => { using (var wc = new WebClient()) return (Stream)new MemoryStream(wc.DownloadData(uri)); }, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() =>
                new IsolatedStorage(Path.Combine(global::Android.StandIn.DataDir, "files"));

            public void OpenUriAction(Uri uri) =>
                Context.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView,
                    global::Android.Net.Uri.Parse(uri.OriginalString)));

            /// <summary>Like Android's Handler.PostDelayed: the callback runs on the main thread, again while it returns true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainThread.Post(() =>
                {
                    bool again = false;
                    try { again = callback(); }
                    finally
                    {
                        if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                        else { lock (timers) timers.Remove(timer); timer.Dispose(); }
                    }
                }));
                lock (timers) timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() => (Context as global::Android.App.Activity)?.Finish();

            /// <summary>
            /// Every view measures as 0×0 in this stub, unlike Xamarin.Forms on Android, which asks
            /// the view's renderer to measure its native control within the given constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }

        /// <summary>Animation frames: every 16 ms on the main thread while an animation runs.</summary>
        sealed class AndroidTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() { timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 16, 16); }
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        /// <summary>The stand-in device's screen: 1080×1920 px at 420 dpi.</summary>
        sealed class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The screen is fixed in this stub at 1080×1920 px with a scaling factor of 2.625, so
            /// ScaledScreenSize comes to about 411×731. Xamarin.Forms on Android reads these values
            /// from the device's display metrics instead.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
            public override double ScalingFactor => 2.625;
        }

        /// <summary>Device.Styles' keys, as the platform provides them.</summary>
        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var d = new ResourceDictionary();
                void Add(string key, double size) =>
                    d[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
                Add(Device.Styles.TitleStyleKey, 24);
                Add(Device.Styles.SubtitleStyleKey, 16);
                Add(Device.Styles.BodyStyleKey, 16);
                Add(Device.Styles.CaptionStyleKey, 12);
                Add(Device.Styles.ListItemTextStyleKey, 16);
                Add(Device.Styles.ListItemDetailTextStyleKey, 14);
                return d;
            }
        }

        /// <summary>The app's private files folder (Application.Properties and the like).</summary>
        sealed class IsolatedStorage : IIsolatedStorageFile
        {
            readonly string root;
            public IsolatedStorage(string root) { this.root = root; Directory.CreateDirectory(root); }
            string P(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.FromResult(true); }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult((Stream)new FileStream(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult((Stream)new FileStream(P(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;
        bool started, paused;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        /// <summary>Makes the app current, shows its MainPage and keeps it (Platform.Current.Application).</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            Platform.Attach(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started) { started = true; application?.SendStart(); }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused) { paused = false; application?.SendResume(); }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (!paused) { paused = true; application?.SendSleep(); }
        }

        public override void OnBackPressed()
        {
            if (Platform.Current == null || !Platform.Current.SendBackButtonPressed()) base.OnBackPressed();
        }
    }

    /// <summary>
    /// The platform of the running activity: which pages are on screen (VisiblePages: the top modal page or MainPage,
    /// then each container's current page), their IsPlatformEnabled and Appearing/Disappearing, the dialogs, and the
    /// renderers (CreateRendererWithContext / GetRenderer / SetRenderer, as in Xamarin.Forms.Platform.Android).
    /// </summary>
    public sealed class Platform
    {
        public static Platform Current { get; private set; }
        /// <summary>Raised on the main thread when the innermost visible page changes (after its Appearing).</summary>
        public static event EventHandler<Page> PageChanged;

        readonly HashSet<Page> hooked = new HashSet<Page>();
        List<Page> visible = new List<Page>();
        bool updatePending, detached;

        Platform(global::Android.App.Activity activity, Application application)
        {
            Activity = activity;
            Application = application;
        }

        public global::Android.App.Activity Activity { get; }
        public Application Application { get; }
        public IReadOnlyList<Page> VisiblePages => visible;
        public Page VisiblePage => visible.LastOrDefault();

        internal static void Attach(global::Android.App.Activity activity, Application application)
        {
            Current?.Detach();
            var p = Current = new Platform(activity, application);
            MessagingCenter.Subscribe<Page, AlertArguments>(p, Page.AlertSignalName, (page, a) => p.Open(new Dialog(page, a, null)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(p, Page.ActionSheetSignalName, (page, a) => p.Open(new Dialog(page, null, a)));
            application.PropertyChanged += p.OnApplicationPropertyChanged;
            application.ModalPushed += p.OnModal;
            application.ModalPopped += p.OnModal;
            p.ScheduleUpdate();
        }

        internal void Detach()
        {
            if (detached) return;
            detached = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Application.PropertyChanged -= OnApplicationPropertyChanged;
            Application.ModalPushed -= OnModal;
            Application.ModalPopped -= OnModal;
            foreach (var page in hooked) page.PropertyChanged -= OnContainerPropertyChanged;
            hooked.Clear();
            if (Current == this) Current = null;
        }

        /// <summary>Android's back key: the top page may handle it, else a modal page is popped; false = leave the app.</summary>
        public bool SendBackButtonPressed()
        {
            var modals = Application.NavigationProxy.ModalStack;
            var top = modals.LastOrDefault() ?? Application.MainPage;
            if (top != null && top.SendBackButtonPressed()) return true;
            if (modals.Count > 0) { Application.NavigationProxy.PopModalAsync(); return true; }
            return false;
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) ScheduleUpdate();
        }

        void OnModal(object sender, EventArgs e) => ScheduleUpdate();

        void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(FlyoutPage.Detail)) ScheduleUpdate();
        }

        /// <summary>Page changes are taken up on the main thread after the navigation call, as the renderers do.</summary>
        void ScheduleUpdate()
        {
            if (updatePending || detached) return;
            updatePending = true;
            MainThread.Post(Update);
        }

        void Update()
        {
            updatePending = false;
            if (detached) return;
            var top = Application.NavigationProxy.ModalStack.LastOrDefault() ?? Application.MainPage;
            var next = new List<Page>();
            for (var p = top; p != null && !next.Contains(p); p = Inner(p)) next.Add(p);
            var gone = visible.Where(p => !next.Contains(p)).Reverse().ToList();
            var come = next.Where(p => !visible.Contains(p)).ToList();
            var before = VisiblePage;
            visible = next;
            foreach (var p in next) Enable(p);
            foreach (var p in gone) ((IPageController)p).SendDisappearing();
            foreach (var p in come) ((IPageController)p).SendAppearing();
            if (VisiblePage != before) PageChanged?.Invoke(this, VisiblePage);
        }

        static Page Inner(Page p) =>
            p is IPageContainer<Page> c ? c.CurrentPage : p is FlyoutPage f ? f.Detail : null;

        void Enable(Page p)
        {
            p.IsPlatformEnabled = true;
            if (p is TabbedPage tabs) foreach (var child in tabs.Children) child.IsPlatformEnabled = true;
            if ((p is IPageContainer<Page> || p is FlyoutPage) && hooked.Add(p)) p.PropertyChanged += OnContainerPropertyChanged;
        }

        void Open(Dialog d)
        {
            if (MainThread.IsInvokeRequired) { MainThread.Post(() => Open(d)); return; }
            Dialog.Show(d);
        }

        // Renderers ---------------------------------------------------------------------------------------------

        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer",
            typeof(IVisualElementRenderer), typeof(Platform), null,
            propertyChanged: (b, o, n) => { if (b is VisualElement v) v.IsPlatformEnabled = n != null; });

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) =>
            (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        /// <summary>Also sets the element's IsPlatformEnabled (true with a renderer, false without).</summary>
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) =>
            bindable.SetValue(RendererProperty, value);

        /// <summary>
        /// Creates the renderer registered for the element's type (ExportRenderer; the app's win over the platform's),
        /// with its (Context) constructor or else its parameterless one; DefaultRenderer when none is registered. Then
        /// SetRenderer and SetElement, which calls OnElementChanged and from then on OnElementPropertyChanged.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            IVisualElementRenderer renderer = null;
            if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(AContext) }, null);
                try
                {
                    renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { context }) : Activator.CreateInstance(type));
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            renderer = renderer ?? new DefaultRenderer(context);
            SetRenderer(element, renderer);
            renderer.SetElement(element);
            return renderer;
        }
    }

    /// <summary>
    /// An open DisplayAlert / DisplayActionSheet. When one opens, it is printed, Opened is raised and Handler is asked
    /// for the button to press (default: Cancel, else the first button); a null answer leaves it open in Dialog.Open
    /// until Choose is called (the screen does that for the person at the console).
    /// </summary>
    public sealed class Dialog
    {
        public static Func<Dialog, string> Handler { get; set; } = DefaultHandler;
        public static string DefaultHandler(Dialog d) => d.Cancel ?? d.Buttons.FirstOrDefault();
        public static event EventHandler<Dialog> Opened;

        static readonly List<Dialog> open = new List<Dialog>();
        public static IReadOnlyList<Dialog> Open { get { lock (open) return open.ToList(); } }

        readonly AlertArguments alert;
        readonly ActionSheetArguments sheet;

        internal Dialog(Page page, AlertArguments alert, ActionSheetArguments sheet)
        {
            Page = page;
            this.alert = alert;
            this.sheet = sheet;
            var buttons = new List<string>();
            if (alert != null)
            {
                Title = alert.Title; Message = alert.Message; Accept = alert.Accept; Cancel = alert.Cancel;
                if (Accept != null) buttons.Add(Accept);
            }
            else
            {
                Title = sheet.Title; Cancel = sheet.Cancel; Destruction = sheet.Destruction;
                if (Destruction != null) buttons.Add(Destruction);
                buttons.AddRange((sheet.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null));
            }
            if (Cancel != null) buttons.Add(Cancel);
            Buttons = buttons;
        }

        public Page Page { get; }
        public bool IsActionSheet => sheet != null;
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        /// <summary>All buttons in order: alert [Accept, Cancel]; action sheet [Destruction, buttons…, Cancel].</summary>
        public IReadOnlyList<string> Buttons { get; }
        public bool IsOpen { get; private set; }
        public string Answer { get; private set; }

        internal static void Show(Dialog d)
        {
            d.IsOpen = true;
            lock (open) open.Add(d);
            global::Android.StandIn.Print(d.ToString());
            Opened?.Invoke(null, d);
            var answer = Handler?.Invoke(d);
            if (answer != null && d.IsOpen) d.Choose(answer);
        }

        /// <summary>Presses the button with this text. An alert answers true for Accept, false otherwise.</summary>
        public void Choose(string button)
        {
            if (!Buttons.Contains(button)) throw new ArgumentException($"The dialog has no button \"{button}\".", nameof(button));
            lock (open)
            {
                if (!IsOpen) throw new InvalidOperationException("The dialog is already closed.");
                IsOpen = false;
                open.Remove(this);
            }
            Answer = button;
            global::Android.StandIn.Print("  -> " + button);
            if (alert != null) alert.SetResult(Accept != null && button == Accept);
            else sheet.SetResult(button);
        }

        public void Choose(int index) => Choose(Buttons[index]);

        public override string ToString()
        {
            var sb = new StringBuilder(IsActionSheet ? "ActionSheet: " : "Alert: ");
            if (!string.IsNullOrEmpty(Title)) sb.Append(Title);
            if (!string.IsNullOrEmpty(Message)) sb.Append(string.IsNullOrEmpty(Title) ? "" : " | ").Append(Message);
            foreach (var b in Buttons) sb.Append("  [").Append(b).Append(']');
            return sb.ToString();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        /// <summary>What the platform calls: Element = element, OnElementChanged(old, new), and property changes from then on.</summary>
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        global::Android.Views.View IVisualElementRenderer.View => this;
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old == element) return;
            if (old != null) old.PropertyChanged -= ElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += ElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void ElementPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent e) => base.DispatchTouchEvent(e);
    }

    /// <summary>The renderer of elements that have no registered one.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(AContext context) : base(context) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(AContext context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer() { }

        /// <summary>
        /// This renderer, like the Editor, Label and ListView ones below, only creates the native
        /// control. It never copies the element's text or other properties to it, nor updates it on
        /// property changes, which the Xamarin.Forms renderers do.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new FormsEditText(Context));
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EditorRenderer(Context) instead.")]
        public EditorRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new FormsEditText(Context));
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
        public LabelRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.TextView(Context));
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ListViewRenderer(Context) instead.")]
        public ListViewRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.ListView(Context));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            byte B(double v) => (byte)Math.Round(255 * Math.Max(0, Math.Min(1, v)));
            return new global::Android.Graphics.Color(B(self.R), B(self.G), B(self.B), B(self.A));
        }
    }
}
