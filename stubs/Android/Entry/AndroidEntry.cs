// Stands in for what the .NET for Android build adds to the app and how the device starts it: the
// manifest it generates from [Application] / [Activity(MainLauncher = true)] and the zygote that
// forks the app's process. Compiled into the Android flavour of the app as its process entry; it
// hands the app's assembly to ActivityThread, which reads those attributes as Android reads the
// manifest.
static class AndroidEntry
{
    static void Main() => Android.App.ActivityThread.Main(typeof(AndroidEntry).Assembly);
}
