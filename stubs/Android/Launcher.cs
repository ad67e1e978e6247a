// Stand-in for the Android OS's launcher and its main (UI) thread: finds the activity marked
// [Activity(MainLauncher = true)], creates it and drives its life cycle (OnCreate, OnStart/OnResume, at the end
// OnPause/OnStop) on a main thread with a message queue and a SynchronizationContext, so `await` in page code comes
// back to the main thread. An exception that escapes a main-thread message stops the app, as on Android.
//   Run(args): the console start; the calling thread becomes the main thread until "quit"/EOF.
//   Start()/Stop(): the same start for tests, with the main thread in the background;
//   Invoke/OnMainThread: run code on the main thread and wait for it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Android.App
{
    /// <summary>The main thread's message queue (Android's main Looper), also its SynchronizationContext.</summary>
    internal sealed class MainThread : SynchronizationContext
    {
        struct Message { public Action Run; public Action<Exception> Dropped; }

        static MainThread current;
        readonly BlockingCollection<Message> queue = new BlockingCollection<Message>();
        volatile bool quitting;

        MainThread(Thread thread) { Thread = thread; }

        public Thread Thread { get; }
        public bool IsAlive { get; private set; } = true;
        /// <summary>Messages run so far, and waiting now (the screen waits for a quiet main thread before it draws).</summary>
        public long Processed => Interlocked.Read(ref processed);
        public int Pending => queue.Count;
        long processed;

        /// <summary>The app's main thread; without a launcher (a bare Forms.Init), a queue that nobody runs yet.</summary>
        public static MainThread Main
        {
            get { if (current == null) Interlocked.CompareExchange(ref current, new MainThread(null), null); return current; }
        }

        public static MainThread Begin(Thread thread) => current = new MainThread(thread);

        public static bool IsInvokeRequired => Main.Thread != null && Thread.CurrentThread != Main.Thread;

        /// <summary>Posts to the main thread; after the app has stopped the message is dropped (Android logs and drops it).</summary>
        public static void Post(Action action) => Main.Enqueue(action, null);

        public bool Enqueue(Action action, Action<Exception> dropped)
        {
            var m = new Message { Run = action, Dropped = dropped };
            if (!quitting)
            {
                try { queue.Add(m); return true; }
                catch (InvalidOperationException) { }
            }
            dropped?.Invoke(Launcher.Stopped());
            return false;
        }

        public void Loop()
        {
            SetSynchronizationContext(this);
            try
            {
                foreach (var m in queue.GetConsumingEnumerable())
                {
                    if (quitting) { m.Dropped?.Invoke(Launcher.Stopped()); continue; }
                    try { m.Run(); }
                    catch (Exception e) { Launcher.Crashed(e); Quit(); }
                    finally { Interlocked.Increment(ref processed); }
                }
            }
            finally { IsAlive = false; }
        }

        public void Quit()
        {
            quitting = true;
            try { queue.CompleteAdding(); } catch (ObjectDisposedException) { }
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) d(state);
            else Launcher.Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public static class Launcher
    {
        static readonly List<Intent> intents = new List<Intent>();
        static Thread backgroundMain;

        /// <summary>The running activity.</summary>
        public static Activity Activity { get; private set; }
        /// <summary>The exception that stopped the app (null while it runs or when it was quit).</summary>
        public static Exception Crash { get; private set; }
        /// <summary>Every intent given to StartActivity, in order.</summary>
        public static IReadOnlyList<Intent> StartedIntents { get { lock (intents) return intents.ToList(); } }

        public static bool IsMainThread => MainThread.Main.Thread == Thread.CurrentThread;

        /// <summary>
        /// The console start: the calling thread becomes the main thread; the launcher activity is created and started;
        /// the main page is printed; the app runs until "quit" or the end of the input. Returns 0, or 1 after a crash.
        /// </summary>
        public static int Run(string[] args)
        {
            var type = FindLauncherActivity();
            var main = MainThread.Begin(Thread.CurrentThread);
            Crash = null;
            // The screen (a text console) takes the dialogs and the console, then prints the page once the start is done.
            main.Enqueue(() => { Xamarin.Forms.Platform.Android.Screen.Start(); Launch(type); }, null);
            main.Loop();
            return Crash == null ? 0 : 1;
        }

        /// <summary>
        /// For tests: starts the app as Run does, with the main thread in the background, and returns once the launch
        /// (OnCreate with LoadApplication, OnStart/OnResume) and what it posted (the first page's Appearing) have run.
        /// </summary>
        public static Activity Start()
        {
            if (backgroundMain != null && MainThread.Main.IsAlive) throw new InvalidOperationException("The app is running; Stop() it first.");
            var type = FindLauncherActivity();
            Crash = null;
            var thread = new Thread(() => MainThread.Main.Loop()) { IsBackground = true, Name = "main" };
            MainThread.Begin(thread);
            backgroundMain = thread;
            thread.Start();
            try
            {
                var activity = Invoke(() => Launch(type));
                Invoke(() => { });
                return activity;
            }
            catch (Exception e) when (Crash == null)
            {
                // An exception during the launch ends the app, as on Android; the caller gets it.
                Crashed(e);
                MainThread.Main.Quit();
                throw;
            }
        }

        /// <summary>For tests: finishes the activity (OnPause/OnStop) and ends the main thread.</summary>
        public static void Stop()
        {
            var main = MainThread.Main;
            if (!main.IsAlive || main.Thread == null) return;
            try { Invoke(() => { if (Activity != null) Activity.Finish(); else main.Quit(); }); }
            catch (InvalidOperationException) { }
            if (Thread.CurrentThread != main.Thread) main.Thread.Join(10000);
        }

        /// <summary>Runs the action on the main thread and waits; its exception comes back to the caller.</summary>
        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            if (MainThread.Main.Thread == null) throw Stopped();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThread.Main.Enqueue(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception e) { tcs.SetException(e); }
            }, e => tcs.TrySetException(e));
            return tcs.Task.GetAwaiter().GetResult();
        }

        /// <summary>Runs async code on the main thread (its awaits come back there); the task ends when it does.</summary>
        public static Task OnMainThread(Func<Task> func) => OnMainThread<object>(async () => { await func(); return null; });

        public static Task<T> OnMainThread<T>(Func<Task<T>> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            async void Run()
            {
                try { tcs.SetResult(await func()); }
                catch (Exception e) { tcs.SetException(e); }
            }
            if (IsMainThread) Run();
            else if (MainThread.Main.Thread == null) tcs.SetException(Stopped());
            else MainThread.Main.Enqueue(Run, e => tcs.TrySetException(e));
            return tcs.Task;
        }

        // The OS's part ---------------------------------------------------------------------------------------------

        static Activity Launch(Type type)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = new Intent(Intent.ActionMain);
            Activity = activity;
            activity.PerformCreate(null);
            activity.PerformStart();
            return activity;
        }

        internal static void ActivityFinished(Activity activity)
        {
            if (MainThread.IsInvokeRequired) { MainThread.Post(() => ActivityFinished(activity)); return; }
            if (activity != Activity) return;
            activity.PerformStop();
            Xamarin.Forms.Platform.Android.Platform.Current?.Detach();
            Activity = null;
            MainThread.Main.Quit();
        }

        internal static void Crashed(Exception e)
        {
            Crash = e;
            Console.Error.WriteLine("FATAL EXCEPTION: main");
            Console.Error.WriteLine(e);
            Xamarin.Forms.Platform.Android.Platform.Current?.Detach();
            Activity = null;
        }

        internal static Exception Stopped() =>
            new InvalidOperationException(Crash != null ? "The app has crashed." : "The app is not running.", Crash);

        internal static void RecordIntent(Intent intent) { lock (intents) intents.Add(intent); }

        /// <summary>Loads the app's assemblies (the DLLs in the base folder that use Xamarin.Forms or this stand-in), as Android does.</summary>
        internal static void LoadAppAssemblies()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var path in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(path);
                    if (loaded.Contains(name.Name)) continue;
                    var refs = Assembly.ReflectionOnlyLoadFrom(path).GetReferencedAssemblies();
                    if (refs.Any(r => r.Name == "Xamarin.Forms.Core" || r.Name == "Stubs.Android")) Assembly.Load(name);
                }
                catch (Exception) { }   // not a .NET assembly, or one that cannot load here: not the app's
            }
        }

        static Type FindLauncherActivity()
        {
            LoadAppAssemblies();
            var me = typeof(Launcher).Assembly.GetName().Name;
            var activities = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == me))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => new { Type = t, Attr = t.GetCustomAttribute<ActivityAttribute>() })
                .Where(x => x.Attr != null).ToList();
            var launchers = activities.Where(x => x.Attr.MainLauncher).ToList();
            if (launchers.Count == 1) return launchers[0].Type;
            if (launchers.Count > 1) throw new InvalidOperationException("Several activities are marked MainLauncher = true.");
            throw new InvalidOperationException("No activity marked [Activity(MainLauncher = true)] was found in " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
