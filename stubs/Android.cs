// Stand-in for Android and a phone, which can't be had here (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label;
        public bool MainLauncher;
        public ConfigChanges ConfigurationChanges;
    }

    public class Activity
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
        public void RequestWindowFeature(WindowFeatures featureId) { }
        /// <summary>
        /// SetContentView does nothing in this stub, unlike Android, which inflates the layout;
        /// here views exist only once FindViewById asks for them.
        /// </summary>
        public void SetContentView(int layoutResId) { }
        /// <summary>
        /// An id with no view gives a new T, which is then kept for that id, in this stub, unlike
        /// Android, which returns null for an id not in the layout.
        /// </summary>
        public T FindViewById<T>(int id) where T : View, new() => (T)(views_.TryGetValue(id, out View view) ? view : views_[id] = new T());

        public void StartActivity(Type type)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            Phone.stack_.Add(activity);
            activity.OnCreate(null);
            activity.OnResume();
        }

        internal void Finish()
        {
            Phone.stack_.Remove(this);
            Phone.stack_[^1].OnResume();
        }

        internal Dictionary<int, View> views_ = new();
    }

    public static class Phone
    {
        public static void Main()
        {
            Type launcher = typeof(Phone).Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            new Activity().StartActivity(launcher);
            for (string line = ""; line != null; line = Console.ReadLine())
            {
                string[] words = line.Split(' ', 3);
                Activity top = stack_[^1];
                Button button = top.views_.Values.OfType<Button>().FirstOrDefault();
                if (words[0] == "type")
                    Preferences.PreferenceManager.preferences_[words[1]] = words.Length > 2 ? words[2] : "";
                if (words[0] == "tap" && button?.Visibility == ViewStates.Visible)
                    button.Click(button, EventArgs.Empty);
                if (words[0] == "back" && stack_.Count > 1)
                    top.Finish();
                if (words[0] == "rotate" && top.GetType().GetCustomAttribute<ActivityAttribute>().ConfigurationChanges.HasFlag(ConfigChanges.Orientation))
                    top.OnConfigurationChanged(new());
                else if (words[0] == "rotate")
                {
                    stack_.Remove(top);
                    top.StartActivity(top.GetType());
                }
                if (words[0] == "restart")
                {
                    stack_.Clear();
                    top.StartActivity(launcher);
                }
                Console.WriteLine(stack_[^1].GetType().Name + ": " + string.Join(", ", stack_[^1].views_.Values));
            }
        }

        internal static List<Activity> stack_ = new();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 1, KeyboardHidden = 2, ScreenSize = 4 }
}

namespace Android.Content.Res
{
    public class Configuration { }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Preferences
{
    public class PreferenceActivity : Activity { public void AddPreferencesFromResource(int preferencesResId) { } }

    public class PreferenceManager : Dictionary<string, string>
    {
        public static PreferenceManager GetDefaultSharedPreferences(Activity context) => preferences_;
        public string GetString(string key, string defValue) => this.GetValueOrDefault(key, defValue);

        internal static PreferenceManager preferences_ = new();
    }
}

namespace Android.Views
{
    public enum WindowFeatures { NoTitle }

    public enum ViewStates { Visible, Gone }

    public class View
    {
        public ViewStates Visibility;

        public override string ToString() => $"{GetType().Name} {Visibility} {(this as Webkit.WebView)?.url_}".TrimEnd();
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool JavaScriptEnabled, DomStorageEnabled, LoadWithOverviewMode, UseWideViewPort, BuiltInZoomControls, DisplayZoomControls;
        public string DefaultTextEncodingName;

        public void SetSupportZoom(bool support) { }
    }

    public enum ClientError { Unknown }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebView : View
    {
        public WebSettings Settings = new();

        public void SetWebViewClient(WebViewClient client) => client_ = client;

        /// <summary>
        /// Waits here for an HTTP GET and then calls the client on the same thread, unlike Android,
        /// which returns at once and loads and renders the page later.
        /// </summary>
        public void LoadUrl(string url)
        {
            url_ = url;
            try
            {
                new HttpClient().GetAsync(url).Result.Dispose();
            }
            catch (Exception e)
            {
                client_.OnReceivedError(this, ClientError.Unknown, e.Message, url);
            }
            client_.OnPageFinished(this, url);
        }

        WebViewClient client_ = new();
        internal string url_;
    }
}

namespace Android.Widget
{
    public class Button : View { public EventHandler Click; }

    public enum ToastLength { Long }

    /// <summary>
    /// Show displays nothing in this stub, unlike Android.
    /// </summary>
    public class Toast { public static Toast MakeText(Activity context, string text, ToastLength duration) => new(); public void Show() { } }
}
