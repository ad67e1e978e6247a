// Stand-in for the Android home screen's launcher icon: starts RendaRen.Droid the way the OS does (Android.App.Launcher).
namespace RendaRen.Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Loads the app's assembly; the launcher then finds its launcher activity.
            System.GC.KeepAlive(typeof(RendaRen.Droid.MainActivity));
            return global::Android.App.Launcher.Run(args);
        }
    }
}
