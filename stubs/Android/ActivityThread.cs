// Stands in for how Android starts an app's process (android.app.ActivityThread and the main
// Looper): the calling thread becomes the main thread with its message loop and
// SynchronizationContext; the class marked [Application] is created and its OnCreate runs, then
// the activity marked MainLauncher is created and taken through OnCreate, OnStart, OnPostCreate
// and OnResume; then the text screen reads the person's commands (stop / resume: the activity goes
// out of sight and comes back; quit: it finishes), and the loop ends when the activity is destroyed.
using System.Collections.Concurrent;
using System.Reflection;
using Android.Runtime;
using Microsoft.Maui.AndroidHost;
using TextScreen;

namespace Android.App
{
    public static class ActivityThread
    {
        public static void Main(Assembly app)
        {
            Screen.TakeStdout();
            var looper = Android.OS.Looper.PrepareMainLooper();
            var thread = new UiThread(looper.Post, () => looper.IsCurrentThread);
            SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext(thread));
            var dispatcher = new HostDispatcher(thread);
            HostEssentials.Install(thread, new HostDeviceInfo(), new HostAppInfo(), new HostDeviceDisplay(), new HostFileSystem());

            looper.Post(() =>
            {
                var types = app.GetTypes();
                var applicationType = types.Single(t => t.IsDefined(typeof(ApplicationAttribute)));
                var application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)!;
                application.OnCreate();

                var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                var activity = (Activity)Activator.CreateInstance(activityType)!;
                activity.Launch();

                Screen.Start(dispatcher, new ScreenHooks
                {
                    WindowState = () => $"{activityType.Name} {activity.State}, {DeviceDisplayText()}",
                    Stop = activity.Hide,
                    Resume = activity.Show,
                    Quit = () => { activity.Finish(); looper.Quit(); },
                    // A touch ends (Released) before Android's click listener runs.
                    ReleasedBeforeClicked = true,
                });
            });
            looper.Loop();
        }

        static string DeviceDisplayText()
        {
            var display = Microsoft.Maui.Devices.DeviceDisplay.Current.MainDisplayInfo;
            return $"{DeviceState.Current.Idiom.ToLowerInvariant()} {display.Width}x{display.Height} {display.Orientation.ToString().ToLowerInvariant()}, full screen";
        }
    }
}

namespace Android.OS
{
    /// <summary>The main thread's message loop.</summary>
    public sealed class Looper
    {
        readonly BlockingCollection<Action> m_Messages = new();
        readonly Thread m_Thread = Thread.CurrentThread;

        public static Looper MainLooper { get; private set; } = null!;

        internal static Looper PrepareMainLooper() => MainLooper = new Looper();

        public bool IsCurrentThread => Thread.CurrentThread == m_Thread;

        /// <summary>Queues the action for the loop; false once the loop has quit.</summary>
        internal bool Post(Action action)
        {
            try
            {
                m_Messages.Add(action);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Runs the messages until Quit. An exception from the app's code ends the process as on Android.</summary>
        internal void Loop()
        {
            foreach (var message in m_Messages.GetConsumingEnumerable())
                message();
        }

        internal void Quit() => m_Messages.CompleteAdding();
    }
}
