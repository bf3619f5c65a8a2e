// Stands in for Android's application and activity classes (Android.App in Mono.Android) and the
// attributes from which the .NET for Android build writes the manifest. Activity runs the
// lifecycle callbacks in Android's order (see ActivityThread).
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string? Theme { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Context
    {
        /// <summary>The process's application object.</summary>
        public static Context Context { get; private set; } = null!;

        protected Application() => Context = this;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        public string State { get; private set; } = "launched";

        protected virtual void OnCreate(Bundle? savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle? savedInstanceState)
        {
        }

        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
        }

        /// <summary>Starts the activity for a result delivered to OnActivityResult when it finishes.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
            => TextScreen.Screen.Print($"android: start activity for result {requestCode}: {intent}");

        internal void Launch()
        {
            OnCreate(null);
            OnStart();
            OnPostCreate(null);
            Resume();
        }

        void Resume()
        {
            OnResume();
            State = "resumed";
        }

        /// <summary>The activity goes out of sight (home button or another app in front).</summary>
        internal void Hide()
        {
            if (State != "resumed")
                return;
            OnPause();
            OnStop();
            State = "stopped";
        }

        /// <summary>The activity comes back to the front.</summary>
        internal void Show()
        {
            if (State != "stopped")
                return;
            OnRestart();
            OnStart();
            Resume();
        }

        /// <summary>The activity finishes (back button): paused, stopped, destroyed.</summary>
        internal void Finish()
        {
            if (State != "stopped")
            {
                OnPause();
                OnStop();
            }
            OnDestroy();
            State = "destroyed";
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }
}
