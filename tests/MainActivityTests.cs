/*
 * Each test launches a fresh MainActivity, since xUnit builds a new instance of the test class for
 * every test, and fetches its WebView by id. The tests then call the WebViewClient and
 * WebChromeClient callbacks directly rather than through a page. The class is itself the
 * geolocation callback, so a dialog click shows up in answer.
 */
using Android.App;
using Android.Net.Http;
using Android.Views;
using Android.Webkit;
using Syvevo.ArcheryLife.Android;
using Xunit;

public class MainActivityTests : GeolocationPermissions.ICallback
{
    private readonly MainActivity activity = new();
    private readonly WebView web;
    private string answer;

    public MainActivityTests()
    {
        activity.Launch();
        web = activity.FindViewById<WebView>(Resource.Id.WebView);
    }

    void GeolocationPermissions.ICallback.Invoke(string origin, bool allow, bool retain) => answer = $"{origin} {allow} {retain}";

    [Fact]
    public void StartShowsWebAppWithoutTitleBar()
    {
        Assert.Contains(WindowFeatures.NoTitle, activity.Window.Features);
        Assert.Equal("https://webapp.example/", web.Url);
        Assert.True(web.Settings.JavaScriptEnabled && web.Settings.GeolocationEnabled);
        Assert.False(web.Settings.AllowUniversalAccessFromFileURLs);
    }

    [Fact]
    public void UpdateLabelAnswersWithEscapedScript()
    {
        bool Follow(string url) => web.WebViewClient.ShouldOverrideUrlLoading(web, url);
        Assert.True(Follow("hybrid:UpdateLabel?textbox=it's%5C%0Ahi") && Follow("hybrid:UpdateLabel") && Follow("hybrid:Nope?textbox=hi"));
        Assert.False(Follow("https://webapp.example/scores"));
        // The query textbox=it's%5C%0Ahi decodes to it's, a backslash, a newline and hi. The
        // script must escape the quote, the backslash and the newline as \', \\ and \n inside its
        // single-quoted string. UpdateLabel with no query gives empty text, and Nope adds no
        // script.
        Assert.Equal(new[] { @"SetLabelText('C# says ""it\'s\\\nhi""');", @"SetLabelText('C# says """"');" }, web.Scripts);
    }

    [Fact]
    public void BackWalksHistoryThenCloses()
    {
        web.LoadUrl("https://webapp.example/scores");
        // The first back press steps back to the start URL, and only the second, with one entry
        // left, finishes the activity. Both presses return true.
        Assert.True(activity.OnKeyDown(Keycode.Back, new KeyEvent()));
        Assert.Equal("https://webapp.example/", web.Url);
        Assert.True(activity.OnKeyDown(Keycode.Back, new KeyEvent()));
        Assert.True(activity.IsFinishing);
    }

    [Fact]
    public void CertificateErrorCancelsLoad()
    {
        var handler = new SslErrorHandler();
        web.WebViewClient.OnReceivedSslError(web, handler, new SslError());
        Assert.True(handler.Cancelled);
    }

    [Fact]
    public void LocationDialogAllowsOrDeniesThisTimeOnly()
    {
        web.WebChromeClient.OnGeolocationPermissionsShowPrompt("https://a.example", this);
        var dialog = AlertDialog.Shown;
        Assert.Equal("Localização: https://a.example gostaria de usar sua localização atual", dialog.Title + ": " + dialog.Message);
        dialog.Click("Permitir");
        Assert.Equal("https://a.example True False", answer);
        // Both clicks pass retain as false, so neither choice is remembered.
        dialog.Click("Não permitir");
        Assert.Equal("https://a.example False False", answer);
    }
}
