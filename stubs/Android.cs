// Stand-in for the Android platform: it draws nothing and fetches no page. It has the members the app calls,
// and what the start and tests read.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Net.Http;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label;
        public bool MainLauncher;
    }

    public class Activity : Context
    {
        private readonly Dictionary<int, View> views = new();

        public Window Window { get; } = new();
        public bool IsFinishing { get; private set; }
        public void Launch() => OnCreate(null);
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        // Makes a view for each id in the layout that Resource.Layout names.
        public void SetContentView(int layoutResID)
        {
            string name = Fields("Layout").First(f => (int)f.GetValue(null) == layoutResID).Name;
            foreach (var e in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Descendants())
                if (e.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android")) is XAttribute id)
                    views[(int)Fields("Id").First(f => "@+id/" + f.Name == id.Value).GetValue(null)] =
                        (View)Activator.CreateInstance(Type.GetType("Android.Webkit." + e.Name.LocalName));
        }

        public T FindViewById<T>(int id) where T : View => views.GetValueOrDefault(id) as T;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => keyCode == Keycode.Back && (IsFinishing = true);
        private static FieldInfo[] Fields(string kind) =>
            typeof(Activity).Assembly.GetTypes().First(t => t.FullName.EndsWith("Resource+" + kind)).GetFields();
    }

    public class AlertDialog
    {
        public static AlertDialog Shown { get; private set; }
        public string Title, Message;
        public Dictionary<string, EventHandler<DialogClickEventArgs>> Buttons { get; } = new();

        /// <summary>
        /// This stub only records the dialog in Shown, which the start and tests read, whereas
        /// Android displays it on screen.
        /// </summary>
        public void Show() => Shown = this;
        public void Click(string text) => Buttons[text](this, new DialogClickEventArgs());

        public class Builder
        {
            private readonly AlertDialog dialog = new();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[text] = handler; return this; }
            /// <summary>
            /// This stub stores the negative button in the same text-keyed table as the positive
            /// one, so the two differ only by their text, whereas Android shows them as separate
            /// buttons.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(text, handler);
            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Content
{
    public class Context { }
    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.OS { public class Bundle { } }

namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }

namespace Android.Net.Http { public class SslError { } }

namespace Android.Views
{
    public enum WindowFeatures { NoTitle = 1 }
    public enum Keycode { Back = 4 }
    public class KeyEvent { }
    public class View { }

    public class Window
    {
        public HashSet<WindowFeatures> Features { get; } = new();
        /// <summary>
        /// This stub returns false only for a feature that was already requested and never checks
        /// the order of calls, unlike Android, which throws if a feature is requested after content
        /// was added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => Features.Add(featureId);
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool AllowContentAccess, AllowFileAccess, AllowFileAccessFromFileURLs, AllowUniversalAccessFromFileURLs,
            DomStorageEnabled, DatabaseEnabled, JavaScriptEnabled, SaveFormData, SavePassword, JavaScriptCanOpenWindowsAutomatically;
        public bool GeolocationEnabled;
        public void SetGeolocationEnabled(bool flag) => GeolocationEnabled = flag;
    }

    public class WebView : View
    {
        private readonly List<string> history = new();

        public WebSettings Settings { get; } = new();
        public WebViewClient WebViewClient;
        public WebChromeClient WebChromeClient;
        public string Url => history.LastOrDefault();
        // No script engine: scripts are kept.
        public List<string> Scripts { get; } = new();

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;
        public bool CanGoBack() => history.Count > 1;
        public void GoBack() => history.RemoveAt(history.Count - 1);

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:"))
                Scripts.Add(url.Substring("javascript:".Length));
            else
                history.Add(url);
        }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();
    }

    public class WebChromeClient
    {
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
    }

    public class SslErrorHandler
    {
        public bool Cancelled;
        public void Cancel() => Cancelled = true;
    }

    public class GeolocationPermissions
    {
        public interface ICallback { void Invoke(string origin, bool allow, bool retain); }
    }
}
