// Plays Android's part: launches MainActivity and passes it one event a line of standard input.
using Android.App;
using Android.Net.Http;
using Android.Views;
using Android.Webkit;
using Syvevo.ArcheryLife.Android;

var activity = new MainActivity();
activity.Launch();
var web = activity.FindViewById<WebView>(Resource.Id.WebView);
Console.WriteLine(web.Url);
// Reads until input ends or the back key finishes the activity. After each line it prints any
// queued scripts, clears them so each prints once, then prints the current URL or closed.
for (string line; !activity.IsFinishing && (line = Console.ReadLine()) != null;)
{
    if (line == "back")
        activity.OnKeyDown(Keycode.Back, new KeyEvent());
    else if (line == "ssl")
    {
        var handler = new SslErrorHandler();
        web.WebViewClient.OnReceivedSslError(web, handler, new SslError());
        Console.WriteLine($"load cancelled: {handler.Cancelled}");
    }
    else if (line.StartsWith("geo "))
    {
        // The text after "geo " is the origin. The prompt is expected to leave its dialog in
        // AlertDialog.Shown, whose button texts become valid input lines for the branch below.
        web.WebChromeClient.OnGeolocationPermissionsShowPrompt(line.Substring(4), new Callback());
        var dialog = AlertDialog.Shown;
        Console.WriteLine($"{dialog.Title}: {dialog.Message} [{string.Join("] [", dialog.Buttons.Keys)}]");
    }
    else if (AlertDialog.Shown?.Buttons.ContainsKey(line) == true)
        AlertDialog.Shown.Click(line);
    else if (!web.WebViewClient.ShouldOverrideUrlLoading(web, line))
        web.LoadUrl(line);
    web.Scripts.ForEach(Console.WriteLine);
    web.Scripts.Clear();
    Console.WriteLine(activity.IsFinishing ? "closed" : web.Url);
}

class Callback : GeolocationPermissions.ICallback
{
    public void Invoke(string origin, bool allow, bool retain) => Console.WriteLine($"{origin} allow: {allow}, retain: {retain}");
}
