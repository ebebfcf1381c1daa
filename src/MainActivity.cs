/*
 * Shows a full-screen WebView pointed at a server address that the user keeps in the default
 * shared preferences under "serverUrl" and edits on a preference screen. On create, the main
 * activity wires the settings button, configures the WebView, then loads the address. On each
 * resume it reloads only if the stored address differs from the one last loaded, and with no
 * address it opens settings instead. Loading hides the settings button, and the attached WebView
 * client shows it again when a page load reports an error, so the user can reach settings to
 * correct the address.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace PriroVex
{
    /// <summary>
    /// Handling orientation, screen size and keyboard changes here keeps the activity from being
    /// recreated on rotation, so OnConfigurationChanged runs instead and the page is not reloaded.
    /// </summary>
    [Activity(
        Label = "LormeRel",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Main);

            SetupSettingsButton();
            InitializeWebView();
            LoadServerUrl();
        }

        void InitializeWebView()
        {
            WebView view = FindViewById<WebView>(Resource.Id.webview);
            var s = view.Settings;
            s.JavaScriptEnabled = true;
            s.DomStorageEnabled = true;
            s.LoadWithOverviewMode = true;
            s.UseWideViewPort = true;
            s.BuiltInZoomControls = true;
            s.DisplayZoomControls = false;
            s.SetSupportZoom (true);
            s.DefaultTextEncodingName = "utf-8";
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
			Toast.MakeText(this, "change", ToastLength.Long).Show();
            base.OnConfigurationChanged(newConfig);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Returning from settings reloads only after the stored address actually changed, so
            // an unchanged address keeps the current page.
            if (GetServerUrl() != serverUrl_)
                LoadServerUrl();
        }

        void SetupSettingsButton()
        {
            Button settings = FindViewById<Button>(Resource.Id.settingsButton);
            settings.Click += (sender, e) => { StartActivity(typeof(SettingsActivity)); };
        }

        void LoadServerUrl()
        {
            // Stored before the empty check, so while the setting stays empty OnResume sees no
            // change and does not reopen settings on every resume.
            serverUrl_ = GetServerUrl();
            WebView view = FindViewById<WebView>(Resource.Id.webview);
            if (string.IsNullOrEmpty(serverUrl_))
            {
                StartActivity(typeof(SettingsActivity));
                return;
            }
            HideSettingsButton();
            // The client holds this activity so a failed load can make the hidden settings button
            // visible again.
            view.SetWebViewClient (new SettingsButtonClient (this));
            view.LoadUrl(serverUrl_);
        }

        void HideSettingsButton()
        {
            FindViewById<Button>(Resource.Id.settingsButton).Visibility = ViewStates.Gone;
        }

        string GetServerUrl()
        {
            string url = PreferenceManager.GetDefaultSharedPreferences(this).GetString("serverUrl", null);
            if (!string.IsNullOrEmpty(url) && !url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
                url = "http://" + url;
            return url;
        }

        string serverUrl_;
    }

    [Activity(Label = "Settings")]
    public class SettingsActivity : PreferenceActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(Resource.Xml.preferences);
        }
    }

    public class SettingsButtonClient : WebViewClient
    {
        public SettingsButtonClient (Activity context)
        {
            context_ = context;
        }

        void ShowSettingsButton()
        {
            context_.FindViewById<Button>(Resource.Id.settingsButton).Visibility = ViewStates.Visible;
        }

        public override void OnPageFinished (WebView view, string url)
        {
            base.OnPageFinished (view, url);
        }

        /// <summary>
        /// Showing the button after any reported load error gives the user a way back to settings
        /// once the page area is unusable.
        /// </summary>
        public override void OnReceivedError (WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError (view, errorCode, description, failingUrl);
            ShowSettingsButton ();
        }

        Activity context_;
    }
}
