/*
 * Hosts a web app in a full-screen WebView and bridges it to C#. OnCreate sets up the view,
 * attaches a client that intercepts "hybrid:" URLs and a chrome client that asks the user about
 * geolocation, then loads the start address. The page calls C# by going to hybrid:Function?query,
 * and C# answers by running JavaScript in the same view. The Back key walks the WebView history
 * before it leaves the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using System;
using Android.Net.Http;
using System.IO;
using System.Web;
using Android.Views;
using Android.Runtime;
using Syvevo.ArcheryLife.Android.Models;

namespace Syvevo.ArcheryLife.Android
{
    [Activity(Label = "Pro Archery", MainLauncher = true)]
    public class MainActivity : Activity
    {
        private WebView webView;

       private readonly string url = "https://webapp.example/";
        

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // RequestFeature must run before SetContentView, or Android throws.
            Window.RequestFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.Main);

            this.webView = FindViewById<WebView>(Resource.Id.WebView);
            this.webView.Settings.AllowContentAccess    = true;
            this.webView.Settings.AllowFileAccess       = true;
            this.webView.Settings.AllowFileAccessFromFileURLs       = false;
            this.webView.Settings.AllowUniversalAccessFromFileURLs  = false;
            this.webView.Settings.DomStorageEnabled = true;
            this.webView.Settings.DatabaseEnabled   = true;
            this.webView.Settings.JavaScriptEnabled = true;
            this.webView.Settings.SaveFormData      = true;
            this.webView.Settings.SavePassword      = true;
            this.webView.Settings.SetGeolocationEnabled(true);
            this.webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            // Without this client, hybrid: links would be treated as ordinary navigations instead
            // of being handled here.
            this.webView.SetWebViewClient(new HybridWebViewClient());
            this.webView.SetWebChromeClient(new MyWebChromeClient(this));

            
            this.webView.LoadUrl(url);

       

        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Returning true consumes the key; otherwise the base handler closes the activity.
            if (keyCode == Keycode.Back && this.webView.CanGoBack())
            {
                this.webView.GoBack();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        private class HybridWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView webView, string url)
            {
                const string scheme = "hybrid:";
                if (url.StartsWith(scheme))
                {
                    // Example: "hybrid:UpdateLabel?textbox=Hi" splits into "UpdateLabel" and
                    // "textbox=Hi"; the limit of 2 keeps any later '?' inside the query.
                    var parts = url.Substring(scheme.Length).Split('?', 2);
                    string function = parts[0];

                    var parameters = HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : string.Empty);
                    if (function == "UpdateLabel")
                    {
                        string textBoxValue = parameters["textbox"];

                        string message = string.Format("C# says \"{0}\"", textBoxValue);
                        // Backslashes are escaped first so the ones added later aren't doubled;
                        // quotes and line breaks are escaped so the text stays one valid
                        // single-quoted JavaScript string, e.g. it's becomes it\'s.
                        string escapedMessage = message.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                        string script = string.Format("SetLabelText('{0}');", escapedMessage);
                        webView.LoadUrl("javascript:" + script);
                    }

                    // Every hybrid: URL is consumed, even with an unknown function, so the WebView
                    // never tries to load it.
                    return true;
                }
                else
                {
                    return false;
                }
            }
                   
                 public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
                {
                    // Cancelling stops loading any page whose certificate check fails.
                    handler.Cancel();
                }
        }

        public class MyWebChromeClient : WebChromeClient
        {
            private readonly Context _context;

            public MyWebChromeClient(Context context)
            {
                _context = context;
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
            {
                var builder = new AlertDialog.Builder(_context);
                // The false last argument means the choice is not retained, so the prompt shows
                // again on later requests.
                builder.SetTitle("Localização").SetMessage($"{origin} gostaria de usar sua localização atual")
                    .SetPositiveButton("Permitir", (sender, args) => callback.Invoke(origin, true, false))
                    .SetNegativeButton("Não permitir", (sender, args) => callback.Invoke(origin, false, false));

                var alert = builder.Create();
                alert.Show();

               
            }
        }
    }
}
